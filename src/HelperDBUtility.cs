/*
 * Loads message definitions, help-type launch settings and per-message-type font colours from an
 * Access database through the Jet OLE DB provider, and keeps them in three static dictionaries.
 * ValidateHelperDBPath resolves the database file from a registry value, or else from the
 * executing assembly's folder, and stores it in StrPath for every later connection.
 * GetStandardMessageFromHelperDB loads all three tables once, colours and help types before
 * messages so that message rows can link to them, then answers lookups from the cache. The
 * single-row ExecuteAccessQuery overloads fetch one record on demand and also refresh the
 * help-type and colour caches. Errors while opening the connection or reading rows are written to
 * the event log and reported as false instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    public static class HelperDBUtility
    {
        private const string ERROR = "Error occured when trying to query message code {0}.";
        /// <summary>
        /// Marker text that Message_Appended and NoStandardMessage_Append place in front of the
        /// appended part of a message.
        /// </summary>
        public const string Prefix_AppendedMessage = "[Appended Message]";
        /// <summary>
        /// "[Message Code {0}]{1} --- [Appended Message]{2}";
        /// </summary>
        public const string Message_Appended = "[Message Code {0}]{1} --- [Appended Message]{2}";
        /// <summary>
        /// "[Message Code {0}]{1} ";
        /// </summary>
        public const string Message_Standard = "[Message Code {0}]{1} ";
        /// <summary>
        /// "[Unknown Message Code {0}.] --- [Appended Message]{1}";
        /// </summary>
        public const string NoStandardMessage_Append = "[Unknown Message Code {0}.] --- [Appended Message]{1}";
        /// <summary>
        /// "[Unknown Message Code {0}.]";
        /// </summary>
        public const string NoStandardMessage_Standard = "[Unknown Message Code {0}.]";
        /// <summary>
        /// {0} receives StrPath, so the connection string is only meaningful after
        /// ValidateHelperDBPath has replaced the template with a real file path.
        /// </summary>
        private const string CONNECTIONSTRING = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}";
        /// <summary>
        /// {0} is the code inserted as text between quotes, so code 1001 gives WHERE [MessageCode]
        /// = '1001'.
        /// </summary>
        public const string QUERYSTANDARDMESSAGESTRING = "SELECT * FROM Messages WHERE [MessageCode] = '{0}'";
        /// <summary>
        /// The single-row colour lookup fills {0} with the enum's name, so MLSMessageTypes.Error
        /// gives WHERE [MessageType] = 'Error'.
        /// </summary>
        private const string QUERYCOLORSCHEMA = "SELECT * FROM MessageType WHERE [MessageType] = '{0}' ";
        private const string QUERYHELPTYPE = "SELECT * FROM HelpTypes WHERE [HelpType] = '{0}' ";
        private const string QUERYALLMESSAGES = "SELECT * FROM Messages";
        private const string QUERYALLCOLORSCHEMA = "SELECT * FROM MessageType";
        private const string QUERYALLHELPTYPE = "SELECT * FROM HelpTypes";
        /// <summary>
        /// GetValue reads these column names. A name missing from the result set makes GetOrdinal
        /// throw, which the readers catch and log, and the query then returns false.
        /// </summary>
        public const string FIELD_MESSAGE = "Message";
        public const string FIELD_MESSAGECODE = "MessageCode";
        private const string FIELD_MESSAGETYPE = "MessageType";
        private const string FIELD_HELPTYPE = "HelpType";
        private const string FIELD_HELPPATH = "HelpPath";
        private const string FIELD_HELPDISPLAY = "HelpDisplay";
        private const string FIELD_EDITOR = "Editor";
        private const string FIELD_ARGS = "Args";
        private const string FIELD_ICONPATH = "IconPath";
        private const string FIELD_COLOR = "Color";
        /// <summary>
        /// Set by GetStandardMessageFromHelperDB after its first load attempt. It is set whether or
        /// not that attempt found the database, so the tables are not read again afterwards.
        /// </summary>
        private static bool _isLoaded;
        /// <summary>
        /// Starts as a template of folder, subfolder and file name. ValidateHelperDBPath overwrites
        /// it with the resolved database path, which every connection then uses.
        /// </summary>
        private static string StrPath = "{0}\\Programs\\MLS{1}";
        private static string DBName = "\\HelperMDB.mdb";
        private const string REG_KEY_NAME = @"Software\IDAS";
        private const string REG_KEY_VALUENAME = "IDASPATH";
        /// <summary>
        /// Messages keyed by message code. It is filled by the bulk message load and by
        /// AppendStandardMessage, and later rows with the same code overwrite earlier ones.
        /// </summary>
        private static readonly IDictionary<int, MessageCodeContext> CacheContext = new Dictionary<int, MessageCodeContext>();
        /// <summary>
        /// Help-type settings keyed by HelpTypes. They are filled by the bulk load and by the
        /// single-row HelpType query, and message rows look them up here.
        /// </summary>
        private static readonly IDictionary<HelpTypes, HelpType> HelpTypeContext = new Dictionary<HelpTypes, HelpType>();
        /// <summary>
        /// Font colour schemas keyed by message type. They are filled by the bulk load and by the
        /// single-row ColorSchema query, and GetColorCode reads them.
        /// </summary>
        private static readonly IDictionary<MLSMessageTypes, ColorSchema>
            CodeSchemaContext = new Dictionary<MLSMessageTypes, ColorSchema>();


        /// <summary>
        /// Writes the embedded database resource out to disk. A missing resource writes nothing,
        /// and any exception is logged rather than thrown.
        /// </summary>
        private static void InitMDB()
        {
            try
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Quabetro.Elneto.MessageLogServer.Core.MLSHelper.mdb"))
                {
                    if (stream != null)
                    {
                        // The whole resource is read in one call into a buffer sized from the
                        // stream length, which is cast to int for Read and Write.
                        byte[] buffer = new byte[stream.Length];
                        stream.Read(buffer, 0, (int)stream.Length);
                        // The relative file name resolves against the current working directory,
                        // and FileMode.Create replaces any existing file of that name.
                        using (FileStream fileStream = new FileStream("MLSHelper.mdb", FileMode.Create))
                        {
                            fileStream.Write(buffer, 0, (int)stream.Length);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                MLSEventLog.InternalInstance.WriteLog(string.Format("Database not created: {0}",ex.Message), TraceEventType.Error);
            }
        }

        /// <summary>
        /// Reads the MessageType table when nothing is loaded yet and a database file is found,
        /// then returns the shared dictionary, which may be empty. This method does not set
        /// _isLoaded, so until GetStandardMessageFromHelperDB runs, each call here reads the table
        /// again.
        /// </summary>
        public static IDictionary<MLSMessageTypes, ColorSchema> GetCodeSchemaContext()
        {
            if (!_isLoaded && ValidateHelperDBPath())
            {
                ExecuteAccessQueryColorSchema();
            }
            return CodeSchemaContext;
        }
        
        /// <summary>
        /// Returns the HTML form of the font colour for the type, or an empty string when the type
        /// has no schema. A colour read from "#FF0000" comes back as "#FF0000", while a named
        /// colour read from "Red" comes back as "Red".
        /// </summary>
        public static string GetColorCode(MLSMessageTypes messageType)
        {
            string code = string.Empty;
            var colorSchemaContext = GetCodeSchemaContext();
            if (colorSchemaContext != null && colorSchemaContext.ContainsKey(messageType))
            {
                code = ColorTranslator.ToHtml(colorSchemaContext[messageType].FontColor);
            }
            return code;
        }

        /// <summary>
        /// On first use, loads every table into the caches, then serves only from CacheContext. A
        /// code not in the cache yields a new context for that code with MessageType set to Error;
        /// it is not added to the cache.
        /// </summary>
        public static MessageCodeContext GetStandardMessageFromHelperDB(int messageCode)
        {
            MessageCodeContext value = new MessageCodeContext(messageCode);
            if (!_isLoaded)
            {
                if (ValidateHelperDBPath())
                {
                    // Colours and help types must be cached before messages, because each message
                    // row is linked only to entries already present in CodeSchemaContext and
                    // HelpTypeContext.
                    ExecuteAccessQueryColorSchema();
                    ExecuteAccessQueryHelpTypes();
                    ExecuteAccessQueryMessages();
                }
                // Set even when no database file was found, so later calls skip loading and every
                // code is then reported as unknown.
                _isLoaded = true;
            }

            if (CacheContext.ContainsKey(messageCode))
            {
                 value = CacheContext[messageCode];
            }
            else
            {
                // Unknown codes are marked as errors so that callers still receive a typed
                // context.
                value.MessageType = MLSMessageTypes.Error;
            }
            return value;
        }

       /// <summary>
       /// Checks the cache first, otherwise runs a per-code query. A successful result is cached; a
       /// failed lookup is returned with MessageType Error and is not cached, so the next call for
       /// that code queries again.
       /// </summary>
       [Obsolete("Use GetStandardMessageFromHelperDB instead.")]
        public static MessageCodeContext AppendStandardMessage(int messageCode)
        {
            MessageCodeContext value = new MessageCodeContext(messageCode);

            if (CacheContext.ContainsKey(messageCode))
            {
                value = CacheContext[messageCode];
            }
            else
            {
                // query database
                string sql = String.Format(HelperDBUtility.QUERYSTANDARDMESSAGESTRING, messageCode);
                if (!ExecuteAccessQuery(sql, messageCode, ref value))
                {
                    value.MessageType = MLSMessageTypes.Error;
                    return value;
                }
                else
                {
                    CacheContext[messageCode] = value;
                }
            }
            return value;
        }

        /// <summary>
        /// Reads every row of the Messages table into CacheContext. It returns true only if at
        /// least one row was read and no exception stopped the loop, so an empty table returns
        /// false. Rows stored before a failing row stay in the cache.
        /// </summary>
        public static bool ExecuteAccessQueryMessages()
        {
            bool queryResult = false;

            using (OleDbConnection connection = new OleDbConnection(String.Format(HelperDBUtility.CONNECTIONSTRING, StrPath)))
            {
                //Messages.[MessageCode],[Message], [MessageType], [HelpType],[HelpPath], [HelpDisplay]
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to open OleDbConnection. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLMESSAGES, ex.Message), TraceEventType.Error);
                    return false;
                }

                OleDbCommand command = new OleDbCommand(HelperDBUtility.QUERYALLMESSAGES, connection);
                using (OleDbDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            queryResult = true;
                            // Convert.ToInt32 on an empty string, which is what a null MessageCode
                            // becomes through GetValue, throws a FormatException. The general
                            // catch logs it and ends the loop.
                            MessageCodeContext value = new MessageCodeContext
                                {
                                    MessageCode = Convert.ToInt32(HelperDBUtility.GetValue(reader, FIELD_MESSAGECODE)),
                                    Message = HelperDBUtility.GetValue(reader, FIELD_MESSAGE),
                                    HelpPath = HelperDBUtility.GetValue(reader, FIELD_HELPPATH),
                                    HelpDisplay = HelperDBUtility.GetValue(reader, FIELD_HELPDISPLAY)
                                };
                            HelpTypes helpType;
                            // TryParse ignores case and also accepts numeric text, so "editor" and
                            // "EDITOR" map to the same member. Text that does not parse leaves the
                            // message without a help type.
                            bool hasHelpType = Enum.TryParse(HelperDBUtility.GetValue(reader, FIELD_HELPTYPE), true, out helpType);
                            // Enum.Parse throws on an unknown or empty type name. The general
                            // handler catches that exception, and the load stops at that row.
                            value.MessageType =
                                (MLSMessageTypes)Enum.Parse(typeof(MLSMessageTypes), HelperDBUtility.GetValue(reader, FIELD_MESSAGETYPE), true);
                            // The link is made only if ExecuteAccessQueryHelpTypes has already
                            // cached this help type; otherwise HelpType stays at its default.
                            if (hasHelpType && HelpTypeContext.ContainsKey(helpType))
                            {
                                value.HelpType = HelpTypeContext[helpType];
                            }
                            if (CodeSchemaContext.ContainsKey(value.MessageType))
                            {
                                value.MessageColorSchema = CodeSchemaContext[value.MessageType];
                            }
                            // The indexer overwrites, so a later row with a duplicate MessageCode
                            // replaces the earlier one.
                            CacheContext[value.MessageCode] = value;
                        }
                    }
                    catch (OleDbException ex)
                    {
                        // Catch order matters: the specific OLE DB, operation and cast failures
                        // come before the general handler, and each one resets the result to
                        // false.
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to create OLEDb objects. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLMESSAGES, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidOperationException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to read data into OleDbDataReader through OLEDb object. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLMESSAGES, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidCastException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to get standard message data through OleDbDataReader. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLMESSAGES, ex.Message), TraceEventType.Error);
                    }
                    catch (Exception ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Failed to get standard message from MDB. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLMESSAGES, ex.Message), TraceEventType.Error);
                    }
                }
            }
            return queryResult;
        }

        /// <summary>
        /// Reads every HelpTypes row into HelpTypeContext, keyed by the parsed type. It returns
        /// true only when at least one row was read without an exception. An unknown type name
        /// throws inside Enum.Parse, and the load stops at that row.
        /// </summary>
        public static bool ExecuteAccessQueryHelpTypes()
        {
            bool queryResult = false;

            using (OleDbConnection connection = new OleDbConnection(String.Format(HelperDBUtility.CONNECTIONSTRING, StrPath)))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to open OleDbConnection. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLHELPTYPE, ex.Message), TraceEventType.Error);
                    return false;
                }

                OleDbCommand command = new OleDbCommand(HelperDBUtility.QUERYALLHELPTYPE, connection);
                using (OleDbDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            queryResult = true;
                            HelpType value = new HelpType
                            {
                                Type = (HelpTypes)Enum.Parse(typeof(HelpTypes), HelperDBUtility.GetValue(reader, FIELD_HELPTYPE), true),
                                Editor = HelperDBUtility.GetValue(reader, FIELD_EDITOR),
                                Args = HelperDBUtility.GetValue(reader, FIELD_ARGS),
                                IconPath = HelperDBUtility.GetValue(reader, FIELD_ICONPATH)
                            };
                            // A duplicate type name, compared without regard to case, overwrites
                            // the earlier entry.
                            HelpTypeContext[value.Type] = value;
                        }
                    }
                    catch (OleDbException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to create OLEDb objects. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLHELPTYPE, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidOperationException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to read data into OleDbDataReader through OLEDb object. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLHELPTYPE, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidCastException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to get standard message data through OleDbDataReader. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLHELPTYPE, ex.Message), TraceEventType.Error);
                    }
                    catch (Exception ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Failed to get standard message from MDB. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLHELPTYPE, ex.Message), TraceEventType.Error);
                    }
                }
            }
            return queryResult;
        }

        /// <summary>
        /// Reads every MessageType row into CodeSchemaContext. Each schema gets its font colour
        /// from the Color column and a fixed black back colour. It returns true only when at least
        /// one row was read without an exception.
        /// </summary>
        public static bool ExecuteAccessQueryColorSchema()
        {
            bool queryResult = false;

            using (OleDbConnection connection = new OleDbConnection(string.Format(HelperDBUtility.CONNECTIONSTRING, StrPath)))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to open OleDbConnection. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLCOLORSCHEMA, ex.Message), TraceEventType.Error);
                    return false;
                }

                OleDbCommand command = new OleDbCommand(HelperDBUtility.QUERYALLCOLORSCHEMA, connection);
                using (OleDbDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            queryResult = true;
                            // ColorTranslator.FromHtml takes "#RRGGBB" or a colour name, so
                            // "#00FF00" gives green. An empty Color value gives Color.Empty, while
                            // text it cannot parse throws and ends the load.
                            ColorSchema value = new ColorSchema
                                {
                                    MessageType = (MLSMessageTypes)Enum.Parse(typeof(MLSMessageTypes), HelperDBUtility.GetValue(reader, FIELD_MESSAGETYPE), true),
                                    FontColor = ColorTranslator.FromHtml(HelperDBUtility.GetValue(reader, FIELD_COLOR)),
                                    BackColor = Color.Black
                                };
                            CodeSchemaContext[value.MessageType] = value;
                        }
                    }
                    catch (OleDbException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to create OLEDb objects. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLCOLORSCHEMA, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidOperationException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to read data into OleDbDataReader through OLEDb object. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLCOLORSCHEMA, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidCastException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to get standard message data through OleDbDataReader. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLCOLORSCHEMA, ex.Message), TraceEventType.Error);
                    }
                    catch (Exception ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Failed to get standard message from MDB. SQL: {0}.  Exception: {1}", HelperDBUtility.QUERYALLCOLORSCHEMA, ex.Message), TraceEventType.Error);
                    }
                }
            }
            return queryResult;
        }

        /// <summary>
        /// Fills the passed context from the first row of sql, then runs two nested queries on
        /// their own connections, one for the row's help type and one for its colour. Those nested
        /// results go into value and also update the help-type and colour caches. The message
        /// itself is not cached here. A null value reads nothing and returns false.
        /// </summary>
        public static bool ExecuteAccessQuery(string sql, int messageCode, ref MessageCodeContext value)
        {
            bool queryResult = false;

            using (OleDbConnection connection = new OleDbConnection(String.Format(HelperDBUtility.CONNECTIONSTRING, StrPath)))
            {
                //Messages.[MessageCode],[Message], [MessageType], [HelpType],[HelpPath], [HelpDisplay]
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to open OleDbConnection. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    return false;
                }

                OleDbCommand command = new OleDbCommand(sql, connection);
                using (OleDbDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            // With a null context there is nothing to fill, so the loop exits and
                            // the result stays false.
                            if (value == null) break;

                            queryResult = true;
                            value.MessageCode = messageCode;
                            value.Message = HelperDBUtility.GetValue(reader, FIELD_MESSAGE);
                            value.HelpPath = HelperDBUtility.GetValue(reader, FIELD_HELPPATH);
                            value.HelpDisplay = HelperDBUtility.GetValue(reader, FIELD_HELPDISPLAY);
                            HelpTypes helpType;
                            bool hasHelpType = Enum.TryParse(HelperDBUtility.GetValue(reader, FIELD_HELPTYPE), true, out helpType);
                            value.MessageType =
                                (MLSMessageTypes)Enum.Parse(typeof(MLSMessageTypes), HelperDBUtility.GetValue(reader, FIELD_MESSAGETYPE), true);
                            // TryParse accepts any number, so "7" parses even when HelpTypes has
                            // no member 7. IsDefined rejects such values before a lookup is
                            // attempted.
                            if (hasHelpType && Enum.IsDefined(typeof(HelpTypes), helpType))
                            {
                                HelpType hptype = new HelpType(helpType);
                                // The boolean result is ignored. If no HelpTypes row matches,
                                // hptype keeps only the type it was constructed with.
                                HelperDBUtility.ExecuteAccessQuery(String.Format(HelperDBUtility.QUERYHELPTYPE, helpType), helpType, ref hptype);
                                value.HelpType = hptype;
                            }
                            ColorSchema schema = new ColorSchema
                                {
                                    MessageType = value.MessageType,
                                    BackColor = Color.Black
                                };
                            // This query always runs. If no MessageType row matches, the schema
                            // keeps its default font colour and is still assigned to the message.
                            HelperDBUtility.ExecuteAccessQuery(String.Format(HelperDBUtility.QUERYCOLORSCHEMA, value.MessageType), value.MessageType, ref schema);
                            value.MessageColorSchema = schema;
                            // Only the first matching row is used, even if the code appears more
                            // than once in the table.
                            break;
                        }
                    }
                    catch (OleDbException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to create OLEDb objects. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidOperationException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to read data into OleDbDataReader through OLEDb object. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidCastException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to get standard message data through OleDbDataReader. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                    catch (Exception ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Failed to get standard message from MDB. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                }
            }
            return queryResult;
        }

        /// <summary>
        /// Fills Editor, Args and IconPath from the first row of sql and stores the same object in
        /// HelpTypeContext under helpType. If no row matches, value and the cache are left
        /// unchanged and the method returns false.
        /// </summary>
        public static bool ExecuteAccessQuery(string sql, HelpTypes helpType, ref HelpType value)
        {
            bool queryResult = false;

            using (OleDbConnection connection = new OleDbConnection(String.Format(HelperDBUtility.CONNECTIONSTRING, StrPath)))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to open OleDbConnection. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    return false;
                }

                OleDbCommand command = new OleDbCommand(sql, connection);
                using (OleDbDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            if (value == null) break;
                            queryResult = true;
                            value.Editor = HelperDBUtility.GetValue(reader, FIELD_EDITOR);
                            value.Args = HelperDBUtility.GetValue(reader, FIELD_ARGS);
                            value.IconPath = HelperDBUtility.GetValue(reader, FIELD_ICONPATH);
                            // Both branches leave HelpTypeContext[helpType] equal to value; the
                            // key is added if absent and replaced if present.
                            if (!HelpTypeContext.ContainsKey(helpType))
                            {
                                HelpTypeContext.Add(helpType, value);
                            }
                            else
                            {
                                HelpTypeContext[helpType] = value;
                            }
                            break;
                        }
                    }
                    catch (OleDbException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to create OLEDb objects. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidOperationException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to read data into OleDbDataReader through OLEDb object. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidCastException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to get standard message data through OleDbDataReader. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                    catch (Exception ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Failed to get standard message from MDB. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                }
            }
            return queryResult;
        }

        /// <summary>
        /// Sets only FontColor from the first row of sql, keeps the caller's other schema fields,
        /// and caches the object under messageType. If no row matches, value and the cache are left
        /// unchanged and the method returns false.
        /// </summary>
        public static bool ExecuteAccessQuery(string sql, MLSMessageTypes messageType, ref ColorSchema value)
        {
            bool queryResult = false;

            using (OleDbConnection connection = new OleDbConnection(String.Format(HelperDBUtility.CONNECTIONSTRING, StrPath)))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to open OleDbConnection. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    return false;
                }

                OleDbCommand command = new OleDbCommand(sql, connection);
                using (OleDbDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            if (value == null) break;
                            queryResult = true;
                            // An empty Color field yields Color.Empty rather than an exception.
                            value.FontColor = ColorTranslator.FromHtml(HelperDBUtility.GetValue(reader, FIELD_COLOR));
                            if (!CodeSchemaContext.ContainsKey(messageType))
                            {
                                CodeSchemaContext.Add(messageType, value);
                            }
                            else
                            {
                                CodeSchemaContext[messageType] = value;
                            }
                            break;
                        }
                    }
                    catch (OleDbException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to create OLEDb objects. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidOperationException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to read data into OleDbDataReader through OLEDb object. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidCastException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to get standard message data through OleDbDataReader. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                    catch (Exception ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Failed to get standard message from MDB. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                }
            }
            return queryResult;
        }


        /// <summary>
        /// Reads queryField from the first row of sql into value. If there are no rows, value keeps
        /// whatever the caller passed in.
        /// </summary>
        public static bool ExecuteAccessQuery(string sql, string queryField, ref string value)
        {
            bool queryResult;

            using (OleDbConnection connection = new OleDbConnection(String.Format(HelperDBUtility.CONNECTIONSTRING, StrPath)))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to open OleDbConnection. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    return false;
                }

                OleDbCommand command = new OleDbCommand(sql, connection);
                using (OleDbDataReader reader = command.ExecuteReader())
                {
                    try
                    {
                        // The result comes from HasRows, not from the read, so it is true as soon
                        // as the query returns any row. A field that fails to read still turns it
                        // to false through the catch blocks.
                        queryResult = reader.HasRows;
                        while (reader.Read())
                        {
                            value = HelperDBUtility.GetValue(reader, queryField);
                            break;
                        }
                    }
                    catch (OleDbException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to create OLEDb objects. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidOperationException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to read data into OleDbDataReader through OLEDb object. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                    catch (InvalidCastException ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to get standard message data through OleDbDataReader. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                    catch (Exception ex)
                    {
                        queryResult = false;
                        MLSEventLog.InternalInstance.WriteLog(string.Format("Failed to get standard message from MDB. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                    }
                }
            }
            return queryResult;
        }

        /// <summary>
        /// Runs a statement that returns no rows. Failures are logged and swallowed, and neither
        /// success nor an affected-row count is reported to the caller.
        /// </summary>
        public static void ExecuteNonQuery(string sql)
        {
            using (OleDbConnection connection = new OleDbConnection(string.Format(HelperDBUtility.CONNECTIONSTRING, StrPath)))
            {
                try
                {
                    connection.Open();
                    OleDbCommand command = new OleDbCommand(sql, connection);
                    command.ExecuteNonQuery();
                }
                catch (OleDbException ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to create OLEDb objects. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                }
                catch (InvalidOperationException ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to execute query through OleDbCommand object. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                }
                catch (Exception ex)
                {
                    MLSEventLog.InternalInstance.WriteLog(string.Format("Failed to execute query. SQL: {0}.  Exception: {1}", sql, ex.Message), TraceEventType.Error);
                }
            }
        }

        /// <summary>
        /// Returns whether a database file exists. As a side effect it leaves StrPath holding the
        /// checked path, whichever branch produced it.
        /// </summary>
        private static bool ValidateHelperDBPath()
        {
            bool exist = false;
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(REG_KEY_NAME);
            if (regKey != null)
            {
                string regValue = (string) regKey.GetValue(REG_KEY_VALUENAME);
                regKey.Close();
                if (!string.IsNullOrEmpty(regValue))
                {
                    // A registry value of C:\Apps gives C:\Apps\Programs\MLS\HelperMDB.mdb,
                    // because DBName already begins with a backslash.
                    StrPath = string.Format(StrPath, regValue, DBName);
                    exist = File.Exists(StrPath);
                }
            }
            if (!exist)
            {
                // The fallback path is the executing assembly's folder plus DBName, for example
                // C:\Bin\HelperMDB.mdb. It also applies when the registry path was built but the
                // file there does not exist.
                StrPath = string.Format("{0}{1}", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), DBName);
                return File.Exists(StrPath);
            }
            return true;
        }

        /// <summary>
        /// Returns the named column as a string, or an empty string for a database null. A column
        /// that is not text makes GetString throw InvalidCastException, and a missing column makes
        /// GetOrdinal throw; both reach the caller's catch blocks.
        /// </summary>
        private static string GetValue(IDataRecord reader, string fieldName)
        {
            if (reader.GetValue(reader.GetOrdinal(fieldName)) != DBNull.Value)
            {
                return reader.GetString(reader.GetOrdinal(fieldName));
            }
            return String.Empty;
        }
    }
}
