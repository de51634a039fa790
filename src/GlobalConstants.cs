namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    using System;
    using global::Elneto.Utilities;

    /// <summary>
    /// This class is global definition
    /// </summary>
    public static class GlobalConstants
    {
        /// <summary>
        /// The format of filter string.
        /// </summary>
        public const string MATCHREGEX = "\\b{0}\\b";

        #region Fields
        /// <summary>
        /// Store MLSEventLog Adi Store Name
        /// </summary>
        public static readonly string ADI_MLS_LOGRECORD = "MLS Log";

        /// <summary>
        /// Store MLS_INTERNAL_DEBUG_INFO Adi Store Name
        /// </summary>
        public static readonly string ADI_MLS_LOGDEBUGRECORD = "MLS Log Debug";

        /// <summary>
        /// Store ADI Event Adi Store Name
        /// </summary>
        public static readonly string ADI_MLS_EVENTLOGRECORD = "ADI Event Log";

        /// <summary>
        /// URL of ensemble database.
        /// </summary>
        public static readonly string ADI_MLS_DATABASEADRESS = "-LOCAL-";

        /// <summary>
        /// URL of .net ensemble database.
        /// </summary>
        public static readonly string ADI_MLS_DATABASEADRESS_NET = "localhost";

        /// <summary>
        /// Gets NetTcpPortSharing service name.
        /// </summary>
        public static readonly string NetTcpPortSharing_ServiceName = "NetTcpPortSharing";

        /// <summary>
        /// Gets the star service name.
        /// </summary>
        public static readonly string Assembly_Name_Star = "Elneto.Star.LogManagement.LogClient";
        /// <summary>
        /// The value is Assembly_Name_Star followed by ".LogClient". The two strings are written
        /// out separately, so a change to one does not carry over to the other.
        /// </summary>
        public static readonly string Assembly_Name_StarLogClient = "Elneto.Star.LogManagement.LogClient.LogClient";

        /// <summary>
        /// All message types
        /// </summary>
        public static readonly MLSMessageTypes AllMessageTypes = MLSMessageTypes.Error | MLSMessageTypes.Information | MLSMessageTypes.Warning | MLSMessageTypes.Retry | MLSMessageTypes.Data | MLSMessageTypes.Success | MLSMessageTypes.UserComments;

        /// <summary>
        /// All message types except UserComments
        /// </summary>
        public static readonly MLSMessageTypes AllMessageTypesExceptUC = MLSMessageTypes.Error | MLSMessageTypes.Information | MLSMessageTypes.Warning | MLSMessageTypes.Retry | MLSMessageTypes.Data | MLSMessageTypes.Success;

        /// <summary>
        /// All debug flag really is debug message or not
        /// </summary>
        public static readonly DebugTypes AllDebugTypes = DebugTypes.False | DebugTypes.True;
        #endregion

        #region Options
        /// <summary>
        /// Division char between different Data parts in history message packet.
        /// </summary>
        public static readonly string DIVISION = "|";

        /// <summary>
        /// Division char between different key part.
        /// </summary>
        public static readonly char Separator = '|';

        /// <summary>
        /// Format of the constructed MGC ID.
        /// </summary>
        public static readonly string MGCIDConstructed = "{0}" + Separator + Separator + "{1}" + Separator + Separator + "{2}";

        /// <summary>
        /// Format joining two key parts with the division.
        /// </summary>
        public static readonly string DIVISION_FORMAT = "{1}" + DIVISION + "{0}";

        /// <summary>
        /// Hello key for connecting time
        /// </summary>
        public static readonly string HELLOKEY = "<<HelloForMLSCommunication>>";

        /// <summary>
        /// All key for filter is ALL
        /// </summary>
        public static readonly string ALLKEY = "ALL";
        #endregion

        #region Key of AppSetting
        //// Key of app setting.

        /// <summary>
        /// The key of appSettings Section
        /// </summary>
        public static readonly string CONFIG_NAME_APPSETTINGS = "appSettings";

        /// <summary>
        /// The key of enableIntervalLogs in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_ENABLEINTERNALLOGS = "enableIntervalLogs";

        /// <summary>
        /// The key of defaultMessagePersistentTime in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_MESSAGEPERSISTENTTIME = "defaultMessagePersistentTime";

        /// <summary>
        /// The key of defaultADIPollingTime in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_ADIPOLLINGTIME = "defaultADIPollingTime";

        /// <summary>
        /// The key of defaultHeartbeatInterval in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_HEARTBEATINTERVAL = "defaultHeartbeatInterval";

        /// <summary>
        /// The key of defaultMaxBatchSize in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_MAXBATCHSIZE = "defaultMaxBatchSize";

        /// <summary>
        /// The key of defaultUseBatch in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_USEBATCH = "defaultUseBatch";

        /// <summary>
        /// The key of defaultUseBatchBroadcast in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_USEBATCHBROADCAST = "defaultUseBatchBroadcast";

        /// <summary>
        /// The key of defaultMaxTransferBufferSize in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_MAXTRANSFERBUFFERSIZE = "defaultMaxTransferBufferSize";

        /// <summary>
        /// The key of defaultUseBytesCompression in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_USEBYTESCOMPRESSION = "defaultUseBytesCompression";

        /// <summary>
        /// The key of defaultUseLazyLoadStrategy in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_USELAZYLOADSTRATEGY = "defaultUseLazyLoadStrategy";

        /// <summary>
        /// The key of defaultCompressionBenchmark in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_COMPRESSIONBENCHMARK = "defaultCompressionBenchmark";

        /// <summary>
        /// The key of defaultMaxPendingAlert in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_MAXPENDINGALERT = "defaultMaxPendingAlert";

        /// <summary>
        /// The key of defaultWriteWithRealtimeMode in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_WRITEWITHREALTIMEMODE = "defaultWriteWithRealtimeMode";

        /// <summary>
        /// The key of defaultHistoricalQueryCount in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_HISTORICALQUERYCOUNT = "defaultHistoricalQueryCount";

        /// <summary>
        /// The key of EnableEventLogListener in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_ENABLEEVENTLOGLISTENERSERVICE = "EnableEventLogListener";

        /// <summary>
        /// The key of defaultInsiteStatusInterval in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_INSITESTATUSINTERVAL = "defaultInsiteStatusInterval";

        /// <summary>
        /// The key of defaultAdiReferencedLib in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_ADIREFERENCEDLIB = "Quabetro.Elneto.Adi.Referenced";

        /// <summary>
        /// The key of log empty ip change in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_LOGEMPTYIPCHANGE = "LogEmptyIPChange";

        /// <summary>
        /// The key of enable internal monitor in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_ENABLEINTERNALMONITOR = "EnableInternalMonitor";

        /// <summary>
        /// The key of enable internal log path in App.config file
        /// </summary>
        public static readonly string CONFIG_NAME_DEFAULT_INTERNALLOGPATH = "InternalLogPath";
        #endregion

        #region Static Fixed Value
        /// <summary>
        /// the time lapse of sending heartbeat
        /// </summary>
        public static readonly int HEARTBEATTIMELAPSE = 10000;

        /// <summary>
        /// Max length of app display name.
        /// </summary>
        public static readonly int MaxAppDisplayNameLength = 50;

        /// <summary>
        /// Maximum key nodes count
        /// </summary>
        public static readonly int MaxKeyNodesCount = 20;

        /// <summary>
        /// The page size of history query
        /// </summary>
        public static readonly int PageSize = 10000;

        /// <summary>
        /// THREAD JOIN TIMEOUT
        /// </summary>
        public static readonly int ThreadJoinTimeout = 10; // UNIT: MS

        /// <summary>
        /// the bit mask of messagetype
        /// </summary>
        public static readonly int MTDMessageType = 31;

        /// <summary>
        /// the bit mask of debug
        /// </summary>
        public static readonly int MTDDebug = 32;

        /// <summary>
        /// the bit mask of usercomments
        /// </summary>
        public static readonly int MTDUserComments = 64;

        /// <summary>
        /// the default messagetype of Query by Date and Query Filter
        /// </summary>
        public static readonly int MTD_QueryInfo_MessageType = 65535;

        /// <summary>
        /// the default debug of Query by Date and Query Filter
        /// </summary>
        public static readonly int MTD_QueryInfo_Debug = 458752;

        /// <summary>
        /// the default usercomments of Query by Date and Query Filter
        /// </summary>
        public static readonly int MTD_QueryInfo_UserComments = 524288;

        /// <summary>
        /// Flag for yeardate/daynum param is empty
        /// </summary>
        public static readonly uint EmptyDate = 0u;

        /// <summary>
        /// Flag for yeardate/daynum param is max value
        /// </summary>
        public static readonly uint MaxDate = uint.MaxValue;

        #region ADI Event Log
        /// <summary>
        /// Cell element name string 
        /// </summary>
        public static readonly string VAR_NAME = "Name";

        /// <summary>
        /// Cell element name string 
        /// </summary>
        public static readonly string CUSTOMEREVENT_NO = "No";

        /// <summary>
        /// Application suffix string 
        /// </summary>
        public static readonly string ApplicationSuffix = ".exe";

        /// <summary>
        /// Connection Monitor Name string 
        /// </summary>
        public static readonly string ConnectionMonitorName = "ConnectionMonitor";

        /// <summary>
        /// Default Unknown application string 
        /// </summary>
        public static readonly string UnknownApplication = "AdiEventLogApps";

        /// <summary>
        /// Default Unknown key string 
        /// </summary>
        public static readonly string UnknownKey = "AdiEventLog";
        #endregion

        #region MLSEVENTLOG KEY for Sync MRC TO MLS
        /// <summary>
        /// Message Element
        /// </summary>
        public static readonly string KEY_RECORD = "Record";

        /// <summary>
        /// Key Component of Message in database description
        /// </summary>
        public static readonly string KEY_DESCRIPTION = "Description";

        /// <summary>
        /// Key Component of Message in database description
        /// </summary>
        public static readonly string KEY_WELL = "Well";

        /// <summary>
        /// Key Component of Message in database description
        /// </summary>
        public static readonly string KEY_RUN = "Run";

        /// <summary>
        /// Key Component of Message in database description
        /// </summary>
        public static readonly string KEY_QUERYINFOS = "QueryInfos";

        /// <summary>
        /// Key to indicate the Message will be really
        /// </summary>
        public static readonly string KEY_RECEIVENEW = "RT";

        /// <summary>
        /// Key to indicate the Message will be really
        /// </summary>
        public static readonly string KEY_RTSIGNAL = "RTSIGNAL";

        /// <summary>
        /// The key which represented the keyNode from MRC
        /// </summary>
        public static readonly string KEY_MLSKEYNODE = "KeyNode";

        /// <summary>
        /// The key which contains the debug flag info
        /// </summary>
        public static readonly string KEY_DEBUGFLAG = "OptoutDebugMsg";
        #endregion

        #region Additional_mod = ADI Data Fetch Key
        /// <summary>
        /// Key for Well and Run
        /// </summary>
        public static readonly string ADI_WELLANDRUN = "{0}|{1}|{2}|{3}";

        /// <summary>
        /// Key for RTD Exception for MLS
        /// </summary>
        public static readonly string ADI_RTDEXKEY = "{0}_{1}_{2}_{3}_{4}";
        #endregion

        #region Error Message
        /// <summary>
        /// The error message of no db connection
        /// </summary>
        public static readonly string GLobal_CannotConnectToADIDB = "Can not connect to ADI database.";

        /// <summary>
        /// The error message format to syslog server
        /// </summary>
        public static readonly string ReportFormat = "Error occured on [{0}] on {1}:\nException: {2}\nDetail: {3}";

        /// <summary>
        /// The error message format to cloud lite
        /// </summary>
        public static readonly string ReportFormatToIControl = "Error occured on {0} on {1}:\nException: {2}";

        /// <summary>
        /// The error message format without certain exception
        /// </summary>
        public static readonly string ReportWithoutException = "On {1}.\nDetail: {0}";
        #endregion
        #endregion

        #region Local Value
        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_REG = 1;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_ACCEPT_MSG = 2;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_ACCEPT_COMPRESSEDMSG = 3;

        /// <summary>
        /// Request that Current Well changed
        /// </summary>
        public const byte REQUEST_ADI_CURRENTWELLCHANGED = 4;

        /// <summary>
        /// Request that Current Run changed
        /// </summary>
        public const byte REQUEST_ADI_CURRENTRUNCHANGED = 5;

        /// <summary>
        /// Request that Current Well Run Changed
        /// </summary>
        public const byte REQUEST_ADI_CURRENTWELLRUNCHANGED = 45;

        /// <summary>
        /// Request that the server is down
        /// </summary>
        public const byte REQUEST_ADI_SERVERDOWN = 6;

        /// <summary>
        /// Request that the server is reconnected
        /// </summary>
        public const byte REQUEST_ADI_SERVERRECONNECTED = 7;

        /// <summary>
        /// Request that the server is changed
        /// </summary>
        public const byte REQUEST_ADI_SERVERCHANGED = 8;

        /// <summary>
        /// Request that a new key was added
        /// </summary>
        public const byte REQUEST_ADI_NEWKEYADDED = 9;

        /// <summary>
        /// Request that Common Text Code Added
        /// </summary>
        public const byte REQUEST_ADI_NEWCOMMONTEXTCODEADDED = 21;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_ACCEPT_COMPRESSEDBATCHMSG = 10;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_ACCEPT_BATCHMSG = 11;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_HANDSHAKE = 12;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_HANDSHAKEFORCOMMONCODE = 22;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_HISTORICAL_MSG = 13;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_HISTORICALAFTERRECOVERED_MSG = 14;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_SENDLOG = 15;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_ADI_CURRENT = 16;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_REGDEXHIST = 17;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_FILTERKEYSLIST = 18;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_ASYNC_HISTORICAL_MSG = 19;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_ASYNC_SENDLOG = 20;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_ASYNC_HISTORICAL_INDEXER = 23;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_ASYNC_SEARCHINFO = 24;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_ASYNC_SEARCH_DATETIME_INFO = 25;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_ASYNC_EXPORTINFO = 26;

        /// <summary>
        /// The First byte param to show what did MRC request.
        /// </summary>
        public const byte REQUEST_MRC_HANDSHAKECOMPLETED = 27;

        /// <summary>
        /// The port numer MLSToMRC
        /// </summary>
        public static readonly int PORT = GetPortNumber(ServiceNameCollection.MessageLogServerToMRCCommunications);

        /// <summary>
        /// The port numer ExternalMLSToMRC
        /// </summary>
        public static readonly int INTERNALPORT = GetPortNumber(ServiceNameCollection.MessageLogServerExternalForMRCCommunications);
        #endregion

        #region The Component of Message From MRC to MLS
        /// <summary>
        /// The size of command part in the request message from MRC to MLS.
        /// </summary>
        public const int SIZECOMMAND = sizeof(byte);

        /// <summary>
        /// The size of packet size part in the request message from MRC to MLS.
        /// </summary>
        public const int SIZEPACKETSIZE = sizeof(ushort);

        /// <summary>
        /// The size of array size part in the request message from MRC to MLS.
        /// </summary>
        public const int SIZEOFARRAYSIZE = sizeof(int);

        /// <summary>
        /// The size of the packet and array size part in the request message from MRC to MLS.
        /// </summary>
        public const int SIZEPACKETSIZEOFARRAYSIZE = sizeof(int);

        /// <summary>
        /// The size of m_SizeOfMGCIDArray part in the request message from MRC to MLS.
        /// </summary>
        public const int SIZEOFMGCIDARRAYTOTALSIZE = sizeof(int);

        /// <summary>
        /// The size of MessageCode part in the Message part in the request message from MRC to MLS.
        /// </summary>
        public const int SIZE_MRC_MESSAGECODE = sizeof(ushort);

        /// <summary>
        /// The size of MGC ID part in the MGC ID part in the request message from MRC to MLS.
        /// </summary>
        public const int SIZE_MRC_MGCID = sizeof(ushort);

        /// <summary>
        /// The size of common code part in the Message part in the request message from MRC to MLS.
        /// </summary>
        public const int SIZE_MRC_COMMONCODEID = sizeof(uint);

        /// <summary>
        /// The size of MTD part in the request message from MRC to MLS.
        /// </summary>
        public const int SIZE_MRC_MTD = sizeof(byte);

        /// <summary>
        /// The size of MTD part in the request message from MRC to MLS.
        /// </summary>
        public const int SIZE_MRC_FILTERINFO_MTD = sizeof(uint);

        /// <summary>
        /// The size of generate time stamp in the Message part in the request message from MRC to MLS.
        /// </summary>
        public const int SIZE_MRC_GENERATETIME = sizeof(uint);

        /// <summary>
        /// The size of original message in the Message part in the request message from MRC to MLS.
        /// </summary>
        public const int SIZE_MRC_MESSAGE = sizeof(ushort);

        /// <summary>
        /// The size of index part in the Message part in the request message from MRC to MLS.
        /// </summary>
        public const int SIZE_MRC_INDEX = sizeof(int);

        /// <summary>
        /// The size of a general byte part in the request message from MRC to Ping.
        /// </summary>
        public const int SIZE_GENERAL = sizeof(byte);

        /// <summary>
        /// The length of log application name from MRC
        /// </summary>
        public const int SIZE_SIZEOFAPP = sizeof(byte);

        /// <summary>
        /// The length of log computer name from MRC
        /// </summary>
        public const int SIZE_SIZEOFCOMPUTER = sizeof(byte);

        /// <summary>
        /// The length of log key from MRC
        /// </summary>
        public const int SIZE_SIZEOFKEY = sizeof(byte);

        /// <summary>
        /// The size of PageIndex
        /// </summary>
        public const int SIZE_SIZEOFPAGEINDEX = sizeof(short);

        /// <summary>
        /// The size of TotalLogsCount
        /// </summary>
        public const int SIZE_SIZEOFTOTALLOGSCOUNT = sizeof(int);

        /// <summary>
        /// The size of CountPerPage
        /// </summary>
        public const int SIZE_SIZEOFCOUNTPERPAGE = sizeof(int);

        /// <summary>
        /// The size of Search Condition
        /// </summary>
        public const int SIZE_SEARCHCONDITION = sizeof(byte);
        #endregion

        /// <summary>
        /// Check the server name is special notation(., ?) or not
        /// </summary>
        /// <param name="server">the string to determine if it is a special notation</param>
        /// <returns>true(yes) or false(no)</returns>
        public static bool IsServerNameSpecialNotation(string server)
        {
            // The match is exact and case-sensitive, and the input is not trimmed. Only the
            // one-character strings "." and "?" count as special notation, so " ." or ". " do not.
            if (server == "." ||
                server == "?")
            {
                return true;
            }

            // Any other input returns false here, including null, an empty string and a longer
            // name that starts with "." or "?".
            return false;
        }

        /// <summary>
        /// Get default url
        /// </summary>
        /// <returns>insite server ip/name</returns>
        public static string GetDefaultURL()
        {
            // This method never throws and never returns null or empty. Every path returns either
            // a non-empty server name or the ADI_MLS_DATABASEADRESS marker "-LOCAL-". Callers can
            // rely on this and skip their own null checks.
            try
            {
                // Star applications always get the "-LOCAL-" marker. The configured default Insite
                // server is not read for them, even when one exists.
                if (ElnetoUtils.IsStarApplication)
                {
                    return GlobalConstants.ADI_MLS_DATABASEADRESS;
                }

                // A null or empty result falls back to the same "-LOCAL-" marker as the Star path.
                // A whitespace-only string is not empty, so it is returned unchanged as the server
                // name.
                string currentInsiteServer = ElnetoUtils.GetDefaultInsiteServer();
                return string.IsNullOrEmpty(currentInsiteServer) ? GlobalConstants.ADI_MLS_DATABASEADRESS : currentInsiteServer;
            }
            catch
            {
                // This bare catch also covers the IsStarApplication read, not just
                // GetDefaultInsiteServer. Any failure there produces the local marker instead of
                // an exception. For example, if reading the server setting throws, the caller
                // still gets "-LOCAL-".
                return ADI_MLS_DATABASEADRESS;
            }
        }

        /// <summary>
        /// Get local insite data path
        /// </summary>
        /// <returns>local insite data path</returns>
        public static string GetInsiteDataPath()
        {
            // This is a direct pass-through with no try/catch. Unlike GetDefaultURL, any exception
            // from the utility call reaches the caller.
            return ElnetoUtils.GetInsiteDataPath();
        }

        /// <summary>
        /// Get the port number registered for a service
        /// </summary>
        /// <param name="serviceName">the service name</param>
        /// <returns>port number</returns>
        public static int GetPortNumber(string serviceName)
        {
            // PORT and INTERNALPORT are static readonly fields initialised by this method, so it
            // runs during type initialisation of GlobalConstants. An exception escaping from there
            // would surface as a TypeInitializationException. After that, every later use of a
            // static readonly member of this class would fail too. This catch keeps the type
            // usable when the port lookup fails.
            try
            {
                // A null result means the service name has no registered port. It is handled below
                // in the same way as a lookup failure.
                PortProperties port = NetworkUtils.GetPortForService(serviceName);

                // Only StartSendPort is taken from the registration. When no registration is
                // found, the result is 52125, the same value the catch block returns, so an
                // unregistered name and a failed lookup cannot be told apart by the caller. If
                // neither MessageLogServerToMRCCommunications nor
                // MessageLogServerExternalForMRCCommunications is registered, PORT and
                // INTERNALPORT both resolve to 52125.
                return port != null ? port.StartSendPort : 52125;
            }
            catch
            {
                // Keep this value equal to the fallback in the null branch above. Otherwise the
                // port would depend on whether the lookup failed or simply found nothing.
                return 52125;
            }
        }
    }
}
