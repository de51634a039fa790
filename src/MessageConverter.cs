/*
 * Converts log messages, MGCID and common-code tables, filter and history requests, historical
 * summaries, search results and export payloads to length-prefixed byte arrays, and parses them
 * back. Most GetBytes overloads have a matching reader that takes the buffer and a ref
 * nextReadIndex cursor, reads a length field first, and leaves the cursor past what it consumed,
 * so several blocks can be read one after another from one buffer. Numbers are written with
 * BitConverter in the machine byte order and copied with Buffer.BlockCopy, often cut to 1 or 2
 * bytes; strings are UTF-8 behind a 1- or 2-byte byte-count prefix. Blocks nest: the filter block
 * embeds a query-info list, and the search and export blocks begin with a filter block, so writer
 * and reader field orders must change together. Encoders write "" back into null or empty string
 * properties of the objects they are given, and some readers fill names in through a
 * caller-supplied MGCID lookup.
 */
using System;
using Quabetro.Elneto.MessageLogServer.CommonLibrary.Persistent;
using Quabetro.Elneto.MessageLogServer.CommonLibrary.Utility.Persistent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Diagnostics;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state; each reader works solely
    /// from the buffer and cursor passed to it.
    /// </summary>
    public static class MessageConverter
    {
        #region Message Levels
        /// <summary>
        /// MRC Log Message to bytes
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetBytes(MRCLogMessage data)
        {

            // A null argument throws before anything is built, while an empty message is accepted
            // and gives a 13-byte record.
            if (data == null)
            {
                throw new ArgumentNullException("MRC Log Message data is null.");
            }
            // Writes "" back into the caller's object, so a null Message is replaced for good;
            // GetByteCount and GetBytes below throw on a null string.
            if (string.IsNullOrEmpty(data.Message))
            {
                data.Message = "";
            }
            // The 11 covers the five fixed fields after the length prefix: 2 + 1 + 2 + 4 + 2
            // bytes.
            int messageLength = 11 + Encoding.UTF8.GetByteCount(data.Message);
            byte[] bytesData = new byte[2 + messageLength];

            // Only the first two bytes of the int are kept, so the format assumes L fits in 16
            // bits; the readers use the same BitConverter byte order.
            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, bytesData, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(data.MGCID), 0, bytesData, 2, 2);
            // Only the first byte that BitConverter produces for MTD is kept; GetMessage reads it
            // back as a single byte at body offset 2.
            Buffer.BlockCopy(BitConverter.GetBytes(data.MTD), 0, bytesData, 4, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(data.MessageCode), 0, bytesData, 5, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(data.GenerateTime), 0, bytesData, 7, 4);
            // The UTF-8 byte count, not the character count, is stored, so multi-byte characters
            // are measured correctly: "é" counts as 2.
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.Message)), 0, bytesData, 11, 2);
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.Message), 0, bytesData, 13, Encoding.UTF8.GetByteCount(data.Message));
            return bytesData;
        }
        /// <summary>
        /// Bytes to MRC Log Message
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static MRCLogMessage GetMessage(byte[] data, ref int nextReadIndex)
        {
            if (data == null)
            {
                throw new ArgumentNullException("Binary data is null for converting  to MRC Log Message.");
            }

            MRCLogMessage message = new MRCLogMessage();
            // L is read as a signed 16-bit value, so a length above 32767 would come back negative
            // and the array allocation below would throw.
            int messageLength = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 2;

            // Copying the record body into its own array lets the field offsets below be fixed
            // numbers from 0 rather than from the cursor. Buffer.BlockCopy throws if fewer than L
            // bytes follow the prefix.
            byte[] bsMessage = new byte[messageLength];
            Buffer.BlockCopy(data, nextReadIndex, bsMessage, 0, messageLength);

            message.MGCID = BitConverter.ToUInt16(bsMessage, 0);
            message.MTD = bsMessage[2];
            // Offsets here are the writer's offsets minus 2, because bsMessage starts after the
            // length prefix: MessageCode at 3, GenerateTime at 5, text length at 9 and text at 11.
            message.MessageCode = BitConverter.ToUInt16(bsMessage, 3);
            message.GenerateTime = BitConverter.ToUInt32(bsMessage, 5);
            int strLength = BitConverter.ToUInt16(bsMessage, 9);
            byte[] bsString = new byte[strLength];
            Buffer.BlockCopy(bsMessage, 11, bsString, 0, strLength);
            message.Message = Encoding.UTF8.GetString(bsString);
            // Together with the earlier step over the prefix, the cursor moves L + 2 bytes in all.
            nextReadIndex += messageLength;
            return message;
        }
        /// <summary>
        /// MRC Log Message collection to bytes
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetBytes(ICollection<MRCLogMessage> collection)
        {
            // Null and empty collections both throw here, unlike the LogMessage overload, which
            // returns an empty array for them.
            if (collection == null || collection.Count == 0)
            {
                throw new ArgumentNullException("MRC Log Message data is null.");
            }
            List<byte> byteList = new List<byte>();
            int messageLength = 4;//4 is for high position 4 byte store number messages.
            foreach (MRCLogMessage data in collection)
            {
                // Null messages are rewritten to "" on the caller's objects, as in the
                // single-record encoder.
                if (string.IsNullOrEmpty(data.Message))
                {
                    data.Message = "";
                }
                // Same record layout as GetBytes(MRCLogMessage); the two must change together
                // because GetMessagesFromBytes decodes with fixed offsets.
                int messageLength1 = 11 + Encoding.UTF8.GetByteCount(data.Message);
                byte[] bytesData = new byte[2 + messageLength1];

                Buffer.BlockCopy(BitConverter.GetBytes(messageLength1), 0, bytesData, 0, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(data.MGCID), 0, bytesData, 2, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(data.MTD), 0, bytesData, 4, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(data.MessageCode), 0, bytesData, 5, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(data.GenerateTime), 0, bytesData, 7, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.Message)), 0, bytesData, 11, 2);
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.Message), 0, bytesData, 13, Encoding.UTF8.GetByteCount(data.Message));
                byteList.AddRange(bytesData);
                // The running total adds L only, so the 2-byte record prefixes are not counted in
                // the batch total.
                messageLength += messageLength1;
            }
            
            // The count is inserted at the front first and the total is then inserted ahead of it,
            // so the final order is total, count, records.
            byte[] countBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(collection.Count), 0, countBsData, 0, 4);
            byteList.InsertRange(0, countBsData);

            byte[] lenBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, lenBsData, 0, 4);
            byteList.InsertRange(0, lenBsData);

            return byteList.ToArray();
        }
        #endregion

        #region messages
        /// <summary>
        /// Log Message
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetBytes(ICollection<LogMessage> collection)
        {
            // A null or empty collection yields zero bytes rather than a header;
            // GetLogMessagesFromBytes returns null when it finds the cursor already at the end of
            // the buffer.
            if (collection == null || collection.Count == 0)
            {
                return new byte[0];
            }
            List<byte> byteList = new List<byte>();
            int messageLength = 4;//4 is for high position 4 byte store number messages.
            foreach (LogMessage data in collection)
            {
                if (string.IsNullOrEmpty(data.Message))
                {
                    data.Message = "";
                }
                int messageLength1 = 11 + Encoding.UTF8.GetByteCount(data.Message);
                byte[] bytesData = new byte[2 + messageLength1];

                Buffer.BlockCopy(BitConverter.GetBytes(messageLength1), 0, bytesData, 0, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(data.MGCID), 0, bytesData, 2, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(data.MTD), 0, bytesData, 4, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(data.MessageCode), 0, bytesData, 5, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(data.GenerateTime), 0, bytesData, 7, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.Message)), 0, bytesData, 11, 2);
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.Message), 0, bytesData, 13, Encoding.UTF8.GetByteCount(data.Message));
                byteList.AddRange(bytesData);
                messageLength += messageLength1;
            }

            byte[] countBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(collection.Count), 0, countBsData, 0, 4);
            byteList.InsertRange(0, countBsData);

            byte[] lenBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, lenBsData, 0, 4);
            byteList.InsertRange(0, lenBsData);

            return byteList.ToArray();
        }

        /// <summary>
        /// Extends the LogMessage batch with a selection header between the count and the records:
        /// a 4-byte selectedTime, a 2-byte byte count and the UTF-8 selectedMsg. The 4-byte total
        /// still counts only the count field and the records. For one record with message "hi" and
        /// selectedMsg "x", the total is 4 + 13 = 17 and the array 4 + 4 + 4 + 2 + 1 + 15 = 30
        /// bytes. The five-argument GetLogMessagesFromBytes reads it.
        /// </summary>
        public static byte[] GetBytes(ICollection<LogMessage> collection, uint selectedTime, string selectedMsg)
        {
            if (collection == null || collection.Count == 0)
            {
                // An empty collection yields zero bytes, so the selection values are not written
                // either.
                return new byte[0];
            }
            List<byte> byteList = new List<byte>();
            int messageLength = 4;//4 is for high position 4 byte store number messages.

            // A null selection is written as a zero-length string, so the reader returns "" rather
            // than null for it.
            selectedMsg = selectedMsg == null ? string.Empty : selectedMsg;

            foreach (LogMessage data in collection)
            {
                if (string.IsNullOrEmpty(data.Message))
                {
                    data.Message = "";
                }
                int messageLength1 = 11 + Encoding.UTF8.GetByteCount(data.Message);
                byte[] bytesData = new byte[2 + messageLength1];

                Buffer.BlockCopy(BitConverter.GetBytes(messageLength1), 0, bytesData, 0, 2);

                // charIndex walks the same offsets the other encoders write as constants: 2, 4, 5,
                // 7, 11 and 13.
                int charIndex = 2;
                Buffer.BlockCopy(BitConverter.GetBytes(data.MGCID), 0, bytesData, charIndex, 2);
                charIndex += 2;
                Buffer.BlockCopy(BitConverter.GetBytes(data.MTD), 0, bytesData, charIndex, 1);
                charIndex += 1;
                Buffer.BlockCopy(BitConverter.GetBytes(data.MessageCode), 0, bytesData, charIndex, 2);
                charIndex += 2;
                Buffer.BlockCopy(BitConverter.GetBytes(data.GenerateTime), 0, bytesData, charIndex, 4);
                charIndex += 4;
                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.Message)), 0, bytesData, charIndex, 2);
                charIndex += 2;
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.Message), 0, bytesData, charIndex, Encoding.UTF8.GetByteCount(data.Message));
                byteList.AddRange(bytesData);
                messageLength += messageLength1;
            }

            // Each header piece is inserted at position 0, so pieces are added in reverse: text,
            // its length, time, count, total, giving total, count, time, length, text at the
            // front.
            byte[] selectMsgBsData = new byte[Encoding.UTF8.GetByteCount(selectedMsg)];
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(selectedMsg), 0, selectMsgBsData, 0, Encoding.UTF8.GetByteCount(selectedMsg));
            byteList.InsertRange(0, selectMsgBsData);

            byte[] selectMsgLenBsData = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(selectedMsg)), 0, selectMsgLenBsData, 0, 2);
            byteList.InsertRange(0, selectMsgLenBsData);

            byte[] selectTimeBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(selectedTime), 0, selectTimeBsData, 0, 4);
            byteList.InsertRange(0, selectTimeBsData);

            byte[] countBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(collection.Count), 0, countBsData, 0, 4);
            byteList.InsertRange(0, countBsData);

            byte[] lenBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, lenBsData, 0, 4);
            byteList.InsertRange(0, lenBsData);

            return byteList.ToArray();
        }

        /// <summary>
        /// Decodes a batch written by GetBytes(ICollection&lt;MRCLogMessage&gt;) and advances
        /// nextReadIndex past the total, the count and every record, parsing each record inline
        /// with GetMessage's offsets. Returns null, not an empty collection, for a null or empty
        /// buffer or a zero total; a batch with count 0 has total 4 and gives an empty collection.
        /// </summary>
        public static ICollection<MRCLogMessage> GetMessagesFromBytes(byte[] data, ref int nextReadIndex)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }
            ICollection<MRCLogMessage> messages = new Collection<MRCLogMessage>();

            int messagesLen = BitConverter.ToInt32(data, nextReadIndex);
            // A zero total returns null before the cursor moves, so the caller's position is
            // unchanged.
            if (messagesLen == 0)
            {
                return null;
            }
            nextReadIndex += 4;
            // Buffer.BlockCopy throws if fewer than messagesLen bytes follow the total, so a
            // truncated batch fails before any record is parsed.
            byte[] messagesByte = new byte[messagesLen];
            Buffer.BlockCopy(data, nextReadIndex, messagesByte, 0, messagesLen);

            // The count is read at the cursor just after the total, and the cursor then steps over
            // its four bytes.
            int messageCount = BitConverter.ToInt32(data, nextReadIndex);
            nextReadIndex += 4;
            for (int i = 0; i < messageCount; i++)
            {
                MRCLogMessage message = new MRCLogMessage();
                // Each record's own 2-byte length decides how far the cursor moves, so records of
                // different sizes are walked without using the batch total.
                int messageLength = BitConverter.ToInt16(data, nextReadIndex);
                nextReadIndex += 2;

                byte[] bsMessage = new byte[messageLength];
                Buffer.BlockCopy(data, nextReadIndex, bsMessage, 0, messageLength);

                message.MGCID = BitConverter.ToUInt16(bsMessage, 0);
                message.MTD = bsMessage[2];
                message.MessageCode = BitConverter.ToUInt16(bsMessage, 3);
                message.GenerateTime = BitConverter.ToUInt32(bsMessage, 5);
                int strLength = BitConverter.ToUInt16(bsMessage, 9);
                byte[] bsString = new byte[strLength];
                Buffer.BlockCopy(bsMessage, 11, bsString, 0, strLength);
                message.Message = Encoding.UTF8.GetString(bsString);
                nextReadIndex = nextReadIndex + messageLength;
                
                messages.Add(message);
            }
            return messages;
        }

        /// <summary>
        /// Decodes a LogMessage batch and enriches each message: MessageType and DebugType are
        /// derived from MTD through ObjectUtility, and AppName, ComputerName and Key come from the
        /// MGCID returned by getMGCIDFunc. Returns null when the buffer is null or empty, when the
        /// cursor already sits at its end, or when the total is zero.
        /// </summary>
        public static List<LogMessage> GetLogMessagesFromBytes(byte[] data, ref int nextReadIndex, Func<int, MGCID> getMGCIDFunc)
        {
            // The data.Length == nextReadIndex test lets a caller read an optional trailing batch:
            // an encoder that wrote zero bytes for an empty collection leaves the cursor exactly
            // at the end, as GetExportMessages relies on.
            if (data == null || data.Length == 0 || data.Length == nextReadIndex)
            {
                return null;
            }

            List<LogMessage> messages = new List<LogMessage>();

            int messagesLen = BitConverter.ToInt32(data, nextReadIndex);
            if (messagesLen == 0)
            {
                return null;
            }
            nextReadIndex += 4;
            byte[] messagesByte = new byte[messagesLen];
            Buffer.BlockCopy(data, nextReadIndex, messagesByte, 0, messagesLen);

            int messageCount = BitConverter.ToInt32(data, nextReadIndex);
            nextReadIndex += 4;

            // These caches live only for this call. For 100 messages from 3 distinct MGCID values,
            // getMGCIDFunc runs 3 times instead of 100, and each MTD conversion runs once per
            // distinct MTD.
            Dictionary<int, MGCID> mgcDic = new Dictionary<int, MGCID>();
            Dictionary<int, MLSMessageTypes> messageTypes = new Dictionary<int, MLSMessageTypes>();
            Dictionary<int, DebugTypes> debugTypes = new Dictionary<int, DebugTypes>();

            // Only record parsing is inside the try: header errors reach the caller, while a
            // failure part way through is logged and the messages decoded so far are returned,
            // with the cursor left inside the failing record.
            try
            {
                for (int i = 0; i < messageCount; i++)
                {
                    LogMessage message = new LogMessage();
                    // Unlike GetMessage, the record length is read unsigned here, so lengths up to
                    // 65535 come back positive.
                    int messageLength = BitConverter.ToUInt16(data, nextReadIndex);
                    nextReadIndex += 2;
                    // charIndex starts at 2 because MGCID takes the first two bytes of the record
                    // body.
                    int charIndex = 2;
                    byte[] bsMessage = new byte[messageLength];
                    Buffer.BlockCopy(data, nextReadIndex, bsMessage, 0, messageLength);

                    message.MGCID = BitConverter.ToUInt16(bsMessage, 0);
                    message.MTD = bsMessage[charIndex];
                    charIndex += 1;
                    message.MessageCode = BitConverter.ToUInt16(bsMessage, charIndex);
                    charIndex += 2;
                    message.GenerateTime = BitConverter.ToUInt32(bsMessage, charIndex);
                    charIndex += 4;
                    int strLength = BitConverter.ToUInt16(bsMessage, charIndex);
                    charIndex += 2;

                    byte[] bsString = new byte[strLength];
                    Buffer.BlockCopy(bsMessage, charIndex, bsString, 0, strLength);
                    message.Message = Encoding.UTF8.GetString(bsString);

                    #region set property use cache to improve performance.

                    // A first-seen MTD is converted and stored; later messages with the same MTD
                    // reuse the stored MessageType.
                    if (messageTypes.ContainsKey(message.MTD))
                    {
                        message.MessageType = messageTypes[message.MTD];
                    }
                    else
                    {
                        message.MessageType = ObjectUtility.ConvertToMessageType(message.MTD);
                        messageTypes.Add(message.MTD, message.MessageType);
                    }

                    if (debugTypes.ContainsKey(message.MTD))
                    {
                        message.DebugType = debugTypes[message.MTD];
                    }
                    else
                    {
                        message.DebugType = ObjectUtility.ConvertToDebugType(message.MTD);
                        debugTypes.Add(message.MTD, message.DebugType);
                    }

                    // A null result from getMGCIDFunc is cached too, so an unknown id is looked up
                    // once per call and its messages keep the AppName, ComputerName and Key of a
                    // freshly constructed LogMessage.
                    MGCID mgc = null;
                    if (mgcDic.ContainsKey(message.MGCID))
                    {
                        mgc = mgcDic[message.MGCID];
                    }
                    else
                    {
                        // getMGCIDFunc must be non-null when the batch has records; a null
                        // delegate throws here, is caught below and ends the decode with an empty
                        // list.
                        mgc = getMGCIDFunc(message.MGCID);
                        mgcDic.Add(message.MGCID, mgc);
                    }

                    if (mgc != null)
                    {
                        message.AppName = mgc.App;
                        message.ComputerName = mgc.Computer;
                        message.Key = mgc.Filter;
                    }
                    #endregion
                    // The cursor advances by the record length only after all fields are read, so
                    // a record is consumed as a unit.
                    nextReadIndex = nextReadIndex + messageLength;

                    messages.Add(message);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, through MLSEventLog.InternalInstance at
                // Error level.
                MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to decode bytes data to log messages: {0}", ex.Message), TraceEventType.Error);
            }

            return messages;
        }

        /// <summary>
        /// Same as the three-argument overload but first reads the selection header written by
        /// GetBytes(collection, selectedTime, selectedMsg) and returns it through selectedTime and
        /// selectedMsg. On the null-returning paths these ref values and the cursor are left
        /// unchanged.
        /// </summary>
        public static List<LogMessage> GetLogMessagesFromBytes(byte[] data, ref int nextReadIndex, Func<int, MGCID> getMGCIDFunc, ref uint selectedTime, ref string selectedMsg)
        {
            if (data == null || data.Length == 0 || data.Length == nextReadIndex)
            {
                return null;
            }

            List<LogMessage> messages = new List<LogMessage>();

            int messagesLen = BitConverter.ToInt32(data, nextReadIndex);
            if (messagesLen == 0)
            {
                return null;
            }
            nextReadIndex += 4;
            byte[] messagesByte = new byte[messagesLen];
            Buffer.BlockCopy(data, nextReadIndex, messagesByte, 0, messagesLen);

            int messageCount = BitConverter.ToInt32(data, nextReadIndex);
            nextReadIndex += 4;

            // The selection fields sit between the count and the first record, so they must be
            // read here, before the loop; reading them later would misalign every record.
            selectedTime = BitConverter.ToUInt32(data, nextReadIndex);
            nextReadIndex += 4;

            int strLength = BitConverter.ToUInt16(data, nextReadIndex);
            nextReadIndex += 2;

            byte[] bsString = new byte[strLength];
            Buffer.BlockCopy(data, nextReadIndex, bsString, 0, strLength);
            selectedMsg = Encoding.UTF8.GetString(bsString);
            // strLength is reused inside the loop for each record's message length, so its header
            // value only holds up to this point.
            nextReadIndex += strLength;

            Dictionary<int, MGCID> mgcDic = new Dictionary<int, MGCID>();
            Dictionary<int, MLSMessageTypes> messageTypes = new Dictionary<int, MLSMessageTypes>();
            Dictionary<int, DebugTypes> debugTypes = new Dictionary<int, DebugTypes>();

            try
            {
                for (int i = 0; i < messageCount; i++)
                {
                    LogMessage message = new LogMessage();
                    int messageLength = BitConverter.ToUInt16(data, nextReadIndex);
                    nextReadIndex += 2;
                    int charIndex = 2;
                    byte[] bsMessage = new byte[messageLength];
                    Buffer.BlockCopy(data, nextReadIndex, bsMessage, 0, messageLength);

                    message.MGCID = BitConverter.ToUInt16(bsMessage, 0);
                    message.MTD = bsMessage[charIndex];
                    charIndex += 1;
                    message.MessageCode = BitConverter.ToUInt16(bsMessage, charIndex);
                    charIndex += 2;
                    message.GenerateTime = BitConverter.ToUInt32(bsMessage, charIndex);
                    charIndex += 4;
                    strLength = BitConverter.ToUInt16(bsMessage, charIndex);
                    charIndex += 2;

                    bsString = new byte[strLength];
                    Buffer.BlockCopy(bsMessage, charIndex, bsString, 0, strLength);
                    message.Message = Encoding.UTF8.GetString(bsString);

                    #region set property use cache to improve performance.

                    if (messageTypes.ContainsKey(message.MTD))
                    {
                        message.MessageType = messageTypes[message.MTD];
                    }
                    else
                    {
                        message.MessageType = ObjectUtility.ConvertToMessageType(message.MTD);
                        messageTypes.Add(message.MTD, message.MessageType);
                    }

                    if (debugTypes.ContainsKey(message.MTD))
                    {
                        message.DebugType = debugTypes[message.MTD];
                    }
                    else
                    {
                        message.DebugType = ObjectUtility.ConvertToDebugType(message.MTD);
                        debugTypes.Add(message.MTD, message.DebugType);
                    }

                    MGCID mgc = null;
                    if (mgcDic.ContainsKey(message.MGCID))
                    {
                        mgc = mgcDic[message.MGCID];
                    }
                    else
                    {
                        mgc = getMGCIDFunc(message.MGCID);
                        mgcDic.Add(message.MGCID, mgc);
                    }

                    if (mgc != null)
                    {
                        message.AppName = mgc.App;
                        message.ComputerName = mgc.Computer;
                        message.Key = mgc.Filter;
                    }
                    #endregion
                    nextReadIndex += messageLength;

                    messages.Add(message);
                }
            }
            catch (Exception ex)
            {
                MLSEventLog.InternalInstance.WriteLog(string.Format("Error occurs when try to decode bytes data to log messages: {0}", ex.Message), TraceEventType.Error);
            }

            return messages;
        }
        /// <summary>
        /// LogMessage to bytes
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetBytes(LogMessage data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("MRC Log Message data is null.");
            }
            // Only Message is normalised; AppName, ComputerName and Key must be non-null because
            // Encoding.UTF8.GetByteCount throws on a null string.
            if (string.IsNullOrEmpty(data.Message))
            {
                data.Message = "";
            }
            // The 12 is 1 + 2 + 4 for MTD, code and time, 2 for the message prefix and 3 one-byte
            // prefixes for the trailing strings.
            int byteLength = 12 + Encoding.UTF8.GetByteCount(data.Message) + Encoding.UTF8.GetByteCount(data.AppName) + Encoding.UTF8.GetByteCount(data.ComputerName) + Encoding.UTF8.GetByteCount(data.Key);

            byte[] bytesData = new byte[2 + byteLength];

            Buffer.BlockCopy(BitConverter.GetBytes(byteLength), 0, bytesData, 0, 2);
            int startIndex = 2;
            Buffer.BlockCopy(BitConverter.GetBytes(data.MTD), 0, bytesData, startIndex, 1);
            startIndex += 1;
            // Casting to ushort makes BitConverter produce exactly the two bytes that are copied.
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)data.MessageCode), 0, bytesData, startIndex, 2);
            startIndex += 2;
            Buffer.BlockCopy(BitConverter.GetBytes(data.GenerateTime), 0, bytesData, startIndex, 4);
            startIndex += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.Message)), 0, bytesData, startIndex, 2);
            startIndex += 2;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.Message), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(data.Message));
            startIndex += Encoding.UTF8.GetByteCount(data.Message);

            // The three trailing strings use a single length byte, so each must stay within 255
            // UTF-8 bytes; for a longer one only the low 8 bits of its length would be stored and
            // the reader would split the fields at the wrong places.
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.AppName)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.AppName), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(data.AppName));
            startIndex += Encoding.UTF8.GetByteCount(data.AppName);
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.ComputerName)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.ComputerName), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(data.ComputerName));
            startIndex += Encoding.UTF8.GetByteCount(data.ComputerName);
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.Key)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.Key), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(data.Key));
            startIndex += Encoding.UTF8.GetByteCount(data.Key);

            return bytesData;
        }
        /// <summary>
        /// Bytes to Log Message
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static LogMessage GetMGCLogMessage(byte[] data, ref int nextReadIndex)
        {
            if (data == null)
            {
                throw new ArgumentNullException("Binary data is null for converting to Log Message.");
            }

            LogMessage message = new LogMessage();
            int messageLength = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 2;

            byte[] bsMessage = new byte[messageLength];
            Buffer.BlockCopy(data, nextReadIndex, bsMessage, 0, messageLength);

            // This layout has no MGCID, so MTD is at body offset 0, two bytes earlier than in the
            // MRC records.
            message.MTD = bsMessage[0];
            int charIndex = 1;
            message.MessageCode = BitConverter.ToUInt16(bsMessage, charIndex);
            charIndex += 2;
            message.GenerateTime = BitConverter.ToUInt32(bsMessage, charIndex);
            charIndex += 4;
            int strLength = BitConverter.ToUInt16(bsMessage, charIndex);
            byte[] bsString = new byte[strLength];
            charIndex += 2;
            Buffer.BlockCopy(bsMessage, charIndex, bsString, 0, strLength);
            message.Message = Encoding.UTF8.GetString(bsString);
            charIndex += strLength;
            //app name
            int appNameLength = bsMessage[charIndex];
            // Each trailing string's length is one unsigned byte, read straight from the array, so
            // 0 to 255 decode.
            bsString = new byte[appNameLength];
            charIndex += 1;
            Buffer.BlockCopy(bsMessage, charIndex, bsString, 0, appNameLength);
            message.AppName = Encoding.UTF8.GetString(bsString);
            charIndex += appNameLength;
            //machine name
            int machineLength = bsMessage[charIndex];
            bsString = new byte[machineLength];
            charIndex += 1;
            Buffer.BlockCopy(bsMessage, charIndex, bsString, 0, machineLength);
            message.ComputerName = Encoding.UTF8.GetString(bsString);
            charIndex += machineLength;
            //filter
            int keyLength = bsMessage[charIndex];
            bsString = new byte[keyLength];
            charIndex += 1;
            Buffer.BlockCopy(bsMessage, charIndex, bsString, 0, keyLength);
            message.Key = Encoding.UTF8.GetString(bsString);
            charIndex += keyLength;

            nextReadIndex = nextReadIndex + messageLength;
            return message;
        }
        #endregion
        #region MGCID
        /// <summary>
        /// MGCID to bytes
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetBytes(MGCID data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("MGCID data is null.");
            }
            // Empty strings are written back into the caller's MGCID so the byte counts below
            // never see null.
            if (string.IsNullOrEmpty(data.App))
            {
                data.App = "";
            }
            if (string.IsNullOrEmpty(data.Computer))
            {
                data.Computer = "";
            }

            if (string.IsNullOrEmpty(data.Filter))
            {
                data.Filter = "";
            }

            int messageLength = 5 + Encoding.UTF8.GetByteCount(data.App) + Encoding.UTF8.GetByteCount(data.Computer) + Encoding.UTF8.GetByteCount(data.Filter);
            byte[] bytesData = new byte[2 + messageLength];

            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, bytesData, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(data.ID), 0, bytesData, 2, 2);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.App)), 0, bytesData, 4, 1);
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.App), 0, bytesData, 5, Encoding.UTF8.GetByteCount(data.App));
            // Offsets of later fields are rebuilt from earlier byte counts: the Computer length
            // sits at 5 + App bytes, its text one byte later, and the Filter length after the
            // Computer text.
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.Computer)), 0, bytesData, 5 + Encoding.UTF8.GetByteCount(data.App), 1);
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.Computer), 0, bytesData, 5 + Encoding.UTF8.GetByteCount(data.App) + 1, Encoding.UTF8.GetByteCount(data.Computer));
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.Filter)), 0, bytesData, 5 + Encoding.UTF8.GetByteCount(data.App) + 1 + Encoding.UTF8.GetByteCount(data.Computer), 1);
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.Filter), 0, bytesData, 5 + Encoding.UTF8.GetByteCount(data.App) + 1 + Encoding.UTF8.GetByteCount(data.Computer) + 1, Encoding.UTF8.GetByteCount(data.Filter));
            
            return bytesData;
        }
        /// <summary>
        /// Bytes to MGCID
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static MGCID GetMGCIDFromBytes(byte[] data, ref int nextReadIndex)
        {
            if (data == null)
            {
                throw new ArgumentNullException("Binary data is null for converting  to MGCID.");
            }

            MGCID mgc = new MGCID();
            int mgcLength = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 2;

            byte[] bsMgc = new byte[mgcLength];
            Buffer.BlockCopy(data, nextReadIndex, bsMgc, 0, mgcLength);

            mgc.ID = BitConverter.ToUInt16(bsMgc, 0);
            int appLength = bsMgc[2];
            byte[] bsString = new byte[appLength];
            Buffer.BlockCopy(bsMgc, 3, bsString, 0, appLength);
            mgc.App = Encoding.UTF8.GetString(bsString);
            int computerLength = bsMgc[3 + appLength];
            bsString = new byte[computerLength];
            Buffer.BlockCopy(bsMgc, 4 + appLength, bsString, 0, computerLength);
            mgc.Computer = Encoding.UTF8.GetString(bsString);
            // 3 + appLength + 1 + computerLength is the same position as 4 + a + c; the copy start
            // adds one more to step over this length byte.
            int filterLength = bsMgc[3 + appLength + 1 + computerLength];
            bsString = new byte[filterLength];
            Buffer.BlockCopy(bsMgc, 3 + appLength + 1 + 1 + computerLength, bsString, 0, filterLength);
            mgc.Filter = Encoding.UTF8.GetString(bsString);
            nextReadIndex = nextReadIndex + mgcLength;
            return mgc;
        }
        /// <summary>
        /// MLSMGCID to bytes
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetBytes(MLSMGCID input)
        {
            List<byte> byteList = new List<byte>();
            // input, input.MGC and Maps are dereferenced without checks, so each must be non-null.
            List<MGCID> mgcList = input.MGC.Maps.ToList();
            int messageLength = 4;//4 is for high position 4 byte store number mgcs.
            // messageLength1 stays 0 throughout, so the offsets below equal the constants of the
            // single-entry encoder.
            int messageLength1 = 0;//diff
            foreach (MGCID data in mgcList)
            {
                // A null entry drops everything encoded so far and returns two zero bytes in place
                // of the table.
                if (data == null)
                {
                    return new byte[2]; // end
                }

                if (string.IsNullOrEmpty(data.App))
                {
                    data.App = "";
                }
                if (string.IsNullOrEmpty(data.Computer))
                {
                    data.Computer = "";
                }

                if (string.IsNullOrEmpty(data.Filter))
                {
                    data.Filter = "";
                }

                int messageLength2 = 5 + Encoding.UTF8.GetByteCount(data.App) + Encoding.UTF8.GetByteCount(data.Computer) + Encoding.UTF8.GetByteCount(data.Filter);
                byte[] bytesData = new byte[2 + messageLength2];

                Buffer.BlockCopy(BitConverter.GetBytes(messageLength2), 0, bytesData, messageLength1, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(data.ID), 0, bytesData, 2 + messageLength1, 2);

                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.App)), 0, bytesData, 4 + messageLength1, 1);
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.App), 0, bytesData, 5 + messageLength1, Encoding.UTF8.GetByteCount(data.App));
                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.Computer)), 0, bytesData, 5 + Encoding.UTF8.GetByteCount(data.App) + messageLength1, 1);
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.Computer), 0, bytesData, 5 + Encoding.UTF8.GetByteCount(data.App) + 1 + messageLength1, Encoding.UTF8.GetByteCount(data.Computer));
                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.Filter)), 0, bytesData, 5 + Encoding.UTF8.GetByteCount(data.App) + 1 + Encoding.UTF8.GetByteCount(data.Computer) + messageLength1, 1);
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.Filter), 0, bytesData, 5 + Encoding.UTF8.GetByteCount(data.App) + 1 + Encoding.UTF8.GetByteCount(data.Computer) + 1 + messageLength1, Encoding.UTF8.GetByteCount(data.Filter));
                byteList.AddRange(bytesData);
                messageLength += messageLength2;
            }

            byte[] countBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(mgcList.Count), 0, countBsData, 0, 4);
            byteList.InsertRange(0, countBsData);

            byte[] lenBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, lenBsData, 0, 4);
            byteList.InsertRange(0, lenBsData);

            return byteList.ToArray();
        }
        /// <summary>
        /// Bytes to MLSMGCID
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static MLSMGCID GetMGCIDListFromBytes(byte[] data, ref int nextReadIndex)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            MLSMGCID input = new MLSMGCID();
            input.MGC = new MGCIDs();

            List<MGCID> mgcList = new List<MGCID>();

            int mgcsLen = BitConverter.ToInt32(data, nextReadIndex);
            if (mgcsLen == 0)
            {
                return null;
            }
            nextReadIndex += 4;
            byte[] mgcBytes = new byte[mgcsLen];
            Buffer.BlockCopy(data, nextReadIndex, mgcBytes, 0, mgcsLen);

            // The count is a full 4-byte read here, matching the four bytes the encoder writes.
            int mgcCount = BitConverter.ToInt32(data, nextReadIndex);
            nextReadIndex += 4;
            for (int i = 0; i < mgcCount; i++)
            {
                MGCID mgc = new MGCID();
                int mgcLength = BitConverter.ToInt16(data, nextReadIndex);
                nextReadIndex += 2;

                byte[] bsMgc = new byte[mgcLength];
                Buffer.BlockCopy(data, nextReadIndex, bsMgc, 0, mgcLength);

                mgc.ID = BitConverter.ToUInt16(bsMgc, 0);
                int appLength = bsMgc[2];
                byte[] bsString = new byte[appLength];
                Buffer.BlockCopy(bsMgc, 3, bsString, 0, appLength);
                mgc.App = Encoding.UTF8.GetString(bsString);
                int computerLength = bsMgc[3 + appLength];
                bsString = new byte[computerLength];
                Buffer.BlockCopy(bsMgc, 4 + appLength, bsString, 0, computerLength);
                mgc.Computer = Encoding.UTF8.GetString(bsString);
                int filterLength = bsMgc[3 + appLength + 1 + computerLength];
                bsString = new byte[filterLength];
                Buffer.BlockCopy(bsMgc, 3 + appLength + 1 + 1 + computerLength, bsString, 0, filterLength);
                mgc.Filter = Encoding.UTF8.GetString(bsString);
                nextReadIndex = nextReadIndex + mgcLength;
                mgcList.Add(mgc);
            }
            input.MGC.Maps = mgcList.ToArray();
            return input;
        }
        #endregion
        #region CommonTextCode
        /// <summary>
        /// CommonCode to bytes
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetBytes(CommonCode data)
        {
            // Unlike the other entry encoders, an empty text is rejected with an exception rather
            // than written as "".
            if (data == null || string.IsNullOrEmpty(data.Text))
            {
                throw new ArgumentNullException("Common text code data is null.");
            }
            int messageLength = 6 + Encoding.UTF8.GetByteCount(data.Text);
            byte[] bytesData = new byte[2 + messageLength];

            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, bytesData, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(data.ID), 0, bytesData, 2, 4);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.Text)), 0, bytesData, 6, 2);
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.Text), 0, bytesData, 8, Encoding.UTF8.GetByteCount(data.Text));

            return bytesData;
        }
        /// <summary>
        /// Bytes to CommonCode
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static CommonCode GetCommonCodeFromBytes(byte[] data, ref int nextReadIndex)
        {
            if (data == null)
            {
                throw new ArgumentNullException("Binary data is null for converting  to MGCID.");
            }

            CommonCode commonCode = new CommonCode();
            int codeLength = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 2;

            byte[] bsCode = new byte[codeLength];
            Buffer.BlockCopy(data, nextReadIndex, bsCode, 0, codeLength);

            commonCode.ID = BitConverter.ToInt32(bsCode, 0);
            int textLength = BitConverter.ToUInt16(bsCode, 4);
            byte[] bsString = new byte[textLength];
            Buffer.BlockCopy(bsCode, 6, bsString, 0, textLength);
            commonCode.Text = Encoding.UTF8.GetString(bsString);
            nextReadIndex = nextReadIndex + codeLength;

            return commonCode;
        }

        /// <summary>
        /// MLSCommonTextCode to bytes
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] GetBytes(MLSCommonTextCode input)
        {
            List<byte> byteList = new List<byte>();
            List<CommonCode> codeList = input.Codes.Maps.ToList();
            int messageLength = 4;//4 is for high position 4 byte store number codes.
            int messageLength1 = 0;//diff
            foreach (CommonCode data in codeList)
            {
                if (data == null)
                {
                    return new byte[2]; // end
                }
                int messageLength2 = 6 + Encoding.UTF8.GetByteCount(data.Text);
                byte[] bytesData = new byte[2 + messageLength2];

                Buffer.BlockCopy(BitConverter.GetBytes(messageLength2), 0, bytesData, messageLength1, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(data.ID), 0, bytesData, 2 + messageLength1, 4);

                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.Text)), 0, bytesData, 6 + messageLength1, 2);
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.Text), 0, bytesData, 8 + messageLength1, Encoding.UTF8.GetByteCount(data.Text));

                byteList.AddRange(bytesData);
                messageLength += messageLength2;
            }

            byte[] countBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(codeList.Count), 0, countBsData, 0, 4);
            byteList.InsertRange(0, countBsData);

            byte[] lenBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, lenBsData, 0, 4);
            byteList.InsertRange(0, lenBsData);

            return byteList.ToArray();
        }
        /// <summary>
        /// Bytes to MLSCommonTextCode
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static MLSCommonTextCode GetCommonTextCodeListFromBytes(byte[] data, ref int nextReadIndex)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            MLSCommonTextCode input = new MLSCommonTextCode();
            input.Codes = new CommonCodes();

            List<CommonCode> codeList = new List<CommonCode>();

            int codesLen = BitConverter.ToInt32(data, nextReadIndex);
            if (codesLen == 0)
            {
                return null;
            }
            nextReadIndex += 4;
            byte[] mgcBytes = new byte[codesLen];
            Buffer.BlockCopy(data, nextReadIndex, mgcBytes, 0, codesLen);

            // Two bytes of the 4-byte count are read before the cursor skips all four, so counts
            // up to 32767 decode as written.
            int codeCount = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 4;
            for (int i = 0; i < codeCount; i++)
            {
                CommonCode commonCode = new CommonCode();
                int codeLength = BitConverter.ToInt16(data, nextReadIndex);
                nextReadIndex += 2;

                byte[] bsCode = new byte[codeLength];
                Buffer.BlockCopy(data, nextReadIndex, bsCode, 0, codeLength);

                commonCode.ID = BitConverter.ToInt32(bsCode, 0);
                int textLength = BitConverter.ToUInt16(bsCode, 4);
                byte[] bsString = new byte[textLength];
                Buffer.BlockCopy(bsCode, 6, bsString, 0, textLength);
                commonCode.Text = Encoding.UTF8.GetString(bsString);
                nextReadIndex = nextReadIndex + codeLength;

                codeList.Add(commonCode);
            }
            input.Codes.Maps = codeList.ToArray();

            return input;
        }
        #endregion

        /// <summary>
        /// Convert LogMessage to MRCLogMessage
        /// </summary>
        /// <typeparam name="M"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static R Convert<M, R>(M value)
        {
            LogMessage msg = value as LogMessage;
            
            if (msg == null)
            {
                return default(R);
            }

            return (R)(object)new MRCLogMessage()
            {
                AppName = msg.AppName,
                ComputerName = msg.ComputerName,
                MTD = msg.MTD,
                GenerateTime = msg.GenerateTime,
                Key = msg.Key,
                MGCID = msg.MGCID,
                MessageCode = msg.MessageCode,
                Message = msg.Message,

                MessageType = msg.MessageType,
                DebugType = msg.DebugType,

                DBAddress = msg.DBAddress,
                Record = msg.Record,
                Description = msg.Description,
                WellName = msg.WellName,
                RunNumber = msg.RunNumber
            };
        }

        /// <summary>
        /// Convert LogMessage collection to MRCLogMessage collection
        /// </summary>
        /// <typeparam name="M"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ICollection<R> Convert<M, R>(ICollection<M> value)
        {
            if (value == null)
            {
                return null;
            }

            ICollection<R> result = new Collection<R>();

            foreach (var mm in value)
            {
                result.Add(Convert<M, R>(mm));
            }
            return result;
        }

        /// <summary>
        /// Builds a LogMessage from an MRCLogMessage, recomputing MessageType and DebugType from
        /// MTD and taking AppName, ComputerName and Key from the MGCID returned by getMGCIDFunc.
        /// Returns default(R) when value is not an MRCLogMessage, when getMGCIDFunc is null, or
        /// when the lookup gives null, so a message with an unknown MGCID is not converted.
        /// </summary>
        public static R ConvertBack<M, R>(M value, Func<int, MGCID> getMGCIDFunc)
        {
            MRCLogMessage msg = value as MRCLogMessage;

            if (msg == null || getMGCIDFunc == null)
            {
                return default(R);
            }

            MGCID tMGCID = getMGCIDFunc(msg.MGCID);

            if (tMGCID == null)
            {
                return default(R);
            }

            return (R)(object)new LogMessage()
            {
                DBAddress = msg.DBAddress,
                Record = msg.Record,
                Description = msg.Description,
                WellName = msg.WellName,
                RunNumber = msg.RunNumber,

                MGCID = msg.MGCID,
                MessageCode = msg.MessageCode,
                MTD = msg.MTD,
                GenerateTime = msg.GenerateTime,
                MessageType = ObjectUtility.ConvertToMessageType(msg.MTD),
                DebugType = ObjectUtility.ConvertToDebugType(msg.MTD),
                Message = msg.Message,

                AppName = tMGCID.App,
                ComputerName = tMGCID.Computer,
                Key = tMGCID.Filter
            };
        }

        /// <summary>
        /// Maps every element through ConvertBack and keeps default(R) entries for those that could
        /// not be converted, so counts match; a null input returns null.
        /// </summary>
        public static ICollection<R> ConvertBack<M, R>(ICollection<M> value, Func<int, MGCID> getMGCIDFunc)
        {
            if (value == null) return null;

            ICollection<R> result = new Collection<R>();

            foreach (var mm in value)
            {
                result.Add(ConvertBack<M, R>(mm, getMGCIDFunc));
            }

            return result;
        }

        #region Convert application names

        /// <summary>
        /// Maps null or empty to GlobalConstants.UnknownApplication and otherwise removes
        /// GlobalConstants.ApplicationSuffix when the name ends with it. With suffix S, "ToolS"
        /// becomes "Tool", "SToolS" becomes "STool" and "STool" is returned unchanged; only one
        /// trailing occurrence is removed.
        /// </summary>
        public static string Convert2MLSApplicationName(string applicationName)
        {
            string result = applicationName;

            if (string.IsNullOrEmpty(applicationName))
            {
                return GlobalConstants.UnknownApplication;
            }

            // IndexOf confirms the suffix occurs at all and LastIndexOf confirms its last
            // occurrence ends exactly at the end of the name, so only a trailing suffix is
            // accepted.
            if (applicationName.IndexOf(GlobalConstants.ApplicationSuffix) > -1
                && applicationName.LastIndexOf(GlobalConstants.ApplicationSuffix) == (applicationName.Length - GlobalConstants.ApplicationSuffix.Length))
            {
                result = applicationName.Substring(0, applicationName.Length - GlobalConstants.ApplicationSuffix.Length);
            }

            return result;
        }

        #endregion

        #region filter and history

        /// <summary>
        /// Encodes a filter or history request: 2-byte total, 2-byte owner length, an owner
        /// section, a 2-byte query-info length and the block from
        /// GetBytes(IEnumerable&lt;MessageQueryInfo&gt;). The owner section holds dbAddress,
        /// record, description, well and runNumber behind 1-byte prefixes, then start, end, last,
        /// lastMsg, lastDebug, lastDebugMsg, lastIndex, receiveNew, getHistoricalCount,
        /// lastSelectedTime and lastSelectedMessage, the three messages behind 2-byte prefixes.
        /// GetHistoricalParameters reads it back.
        /// </summary>
        public static byte[] GetBytes(string dbAddress, string record, string description, string well, string runNumber, uint start,
            uint end, uint last, string lastMsg, bool receiveNew, uint lastDebug, string lastDebugMsg, uint lastIndex,
int getHistoricalCount, IEnumerable<MessageQueryInfo> infos, uint lastSelectedTime, string lastSelectedMessage)
        {
            // The query-info block is encoded first because its length enters both the total and
            // the trailing 2-byte length field.
            byte[] bsInfos = GetBytes(infos);

            // Nulls become "" so the byte counts work; these are parameters, so only local copies
            // change.
            if (string.IsNullOrEmpty(dbAddress))
            {
                dbAddress = "";
            }
            if (string.IsNullOrEmpty(well))
            {
                well = "";
            }
            if (string.IsNullOrEmpty(record))
            {
                record = "";
            }
            if (string.IsNullOrEmpty(runNumber))
            {
                runNumber = "";
            }
            if (string.IsNullOrEmpty(description))
            {
                description = "";
            }
            if (string.IsNullOrEmpty(lastMsg))
            {
                lastMsg = "";
            }
            if (string.IsNullOrEmpty(lastDebugMsg))
            {
                lastDebugMsg = "";
            }
            if (string.IsNullOrEmpty(lastSelectedMessage))
            {
                lastSelectedMessage = "";
            }

            // Besides the five 1-byte string prefixes, the fixed terms add to 35 bytes, matching
            // the writes below: 4 + 4 + 4 for start, end and last, 2 for the lastMsg prefix, 4 + 2
            // for lastDebug and its message prefix, 4 + 1 + 4 for lastIndex, receiveNew and
            // getHistoricalCount, and 4 + 2 for the selected time and its message prefix.
            int ownerLength = 5 + Encoding.UTF8.GetByteCount(dbAddress) + Encoding.UTF8.GetByteCount(well) + Encoding.UTF8.GetByteCount(record) +
                Encoding.UTF8.GetByteCount(description) + Encoding.UTF8.GetByteCount(lastDebugMsg) + Encoding.UTF8.GetByteCount(lastMsg) + Encoding.UTF8.GetByteCount(runNumber) + 4/*start*/
                + 4/*end*/ + 2/*last*/ + 4/*lastdebug*/ + 2/*lastdebugmsg*/ + 4 + 1 + 4 + 4 + Encoding.UTF8.GetByteCount(lastSelectedMessage) + 4/*lastSelectedtime*/
                 + 2; ;

            int messageLength = ownerLength + bsInfos.Length;

            // Six header bytes lie outside the total: its own 2, the owner length's 2 and the
            // query-info length's 2. With every string empty and null infos (4 bytes), the owner
            // section is 40 bytes, the total 44 and the array 50.
            byte[] bytesData = new byte[2 + 2 + 2 + messageLength];


            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, bytesData, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(ownerLength), 0, bytesData, 2, 2);

            int startIndex = 4;

            // The strings are written in the order address, record, description, well, run number;
            // the reader depends on this order, not on the order of the byte-count terms above.
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(dbAddress)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(dbAddress), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(dbAddress));
            startIndex += Encoding.UTF8.GetByteCount(dbAddress);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(record)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(record), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(record));
            startIndex += Encoding.UTF8.GetByteCount(record);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(description)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(description), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(description));
            startIndex += Encoding.UTF8.GetByteCount(description);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(well)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(well), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(well));
            startIndex += Encoding.UTF8.GetByteCount(well);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(runNumber)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(runNumber), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(runNumber));
            startIndex += Encoding.UTF8.GetByteCount(runNumber);


            Buffer.BlockCopy(BitConverter.GetBytes(start), 0, bytesData, startIndex, 4);
            startIndex += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(end), 0, bytesData, startIndex, 4);
            startIndex += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(last), 0, bytesData, startIndex, 4);
            startIndex += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(lastMsg)), 0, bytesData, startIndex, 2);
            startIndex += 2;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(lastMsg), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(lastMsg));
            startIndex += Encoding.UTF8.GetByteCount(lastMsg);

            Buffer.BlockCopy(BitConverter.GetBytes(lastDebug), 0, bytesData, startIndex, 4);
            startIndex += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(lastDebugMsg)), 0, bytesData, startIndex, 2);
            startIndex += 2;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(lastDebugMsg), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(lastDebugMsg));
            startIndex += Encoding.UTF8.GetByteCount(lastDebugMsg);

            Buffer.BlockCopy(BitConverter.GetBytes(lastIndex), 0, bytesData, startIndex, 4);
            startIndex += 4;
            // BitConverter.GetBytes(bool) gives a single byte, 1 for true and 0 for false.
            Buffer.BlockCopy(BitConverter.GetBytes(receiveNew), 0, bytesData, startIndex, 1);
            startIndex += 1;

            Buffer.BlockCopy(BitConverter.GetBytes(getHistoricalCount), 0, bytesData, startIndex, 4);
            startIndex += 4;

            Buffer.BlockCopy(BitConverter.GetBytes(lastSelectedTime), 0, bytesData, startIndex, 4);
            startIndex += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(lastSelectedMessage)), 0, bytesData, startIndex, 2);
            startIndex += 2;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(lastSelectedMessage), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(lastSelectedMessage));
            startIndex += Encoding.UTF8.GetByteCount(lastSelectedMessage);

            // The query-info length takes two bytes, so that block must fit in 16 bits; the reader
            // reads it back as a signed Int16.
            Buffer.BlockCopy(BitConverter.GetBytes(bsInfos.Length), 0, bytesData, startIndex, 2);
            startIndex += 2;
            Buffer.BlockCopy(bsInfos, 0, bytesData, startIndex, bsInfos.Length);

            return bytesData;
        }

        /// <summary>
        /// Flattens an MRCFilterInfo into the arguments of the filter encoder above, converting
        /// each DateTime to the uint time form with ObjectUtility.DateTimeToELSTime; Server is
        /// written as dbAddress. GetMRCFilterInfo does the reverse, and filterInfo must be
        /// non-null.
        /// </summary>
        public static byte[] GetBytes(MRCFilterInfo filterInfo)
        {
            string server = filterInfo.Server;
            string record = filterInfo.Record;
            string desc = filterInfo.Description;
            string well = filterInfo.WellName;
            string run = filterInfo.RunNumber;
            uint start = ObjectUtility.DateTimeToELSTime(filterInfo.Start);
            uint end = ObjectUtility.DateTimeToELSTime(filterInfo.End);
            uint lastReceived = ObjectUtility.DateTimeToELSTime(filterInfo.LastReceived);
            string last = filterInfo.LastReceivedMessage;
            uint lastDebugReceived = ObjectUtility.DateTimeToELSTime(filterInfo.LastDebugReceived);
            string lastDebug = filterInfo.LastDebugReceivedMessage;
            uint index = filterInfo.LastIndexInAdi;
            bool receiveNew = filterInfo.ReceiveNewData;
            int count = filterInfo.GetHistoricalMaxCount;
            var infos = filterInfo.QueryInfos;
            uint slTime = ObjectUtility.DateTimeToELSTime(filterInfo.LastSelectedTimeStamp);
            string slMessage = filterInfo.LastSelectedMessage;
            return GetBytes(server, record, desc, well, run, start, end, lastReceived, last, receiveNew, lastDebugReceived, lastDebug, index, count, infos, slTime, slMessage);
        }

        /// <summary>
        /// Encodes query infos: 2-byte total, 4-byte count, then per item a 2-byte length, 4-byte
        /// MTD, and AppName, ComputerName and a key string each behind a 1-byte prefix. The total
        /// is 4 plus each item's length (7 + string bytes), without the per-item prefixes. For one
        /// item with AppName "A" and empty computer and keys, the item length is 8, the total 12
        /// and the output 2 + 4 + 10 = 16 bytes.
        /// </summary>
        public static byte[] GetBytes(IEnumerable<MessageQueryInfo> infos)
        {
            List<byte> byteList = new List<byte>();
            int messageLength = 4;

            int messageLength1 = 0;

            // Null infos give four zero bytes; the reader sees a zero total and returns null, so
            // null survives a round trip.
            if (infos == null)
            {
                return new byte[4]; // end
            }

            foreach (MessageQueryInfo data in infos)
            {
                // A null item drops the work done and returns two zero bytes, which the reader
                // also takes as a zero total.
                if (data == null)
                {
                    return new byte[2]; // end
                }

                if (string.IsNullOrEmpty(data.AppName))
                {
                    data.AppName = "";
                }

                if (string.IsNullOrEmpty(data.ComputerName))
                {
                    data.ComputerName = "";
                }

                // Filter is flattened to a string by MessageQueryInfo.Convert2KeyString and split
                // again on decode by Convert2KeyList; the key string also has a 1-byte prefix, so
                // it must fit in 255 UTF-8 bytes.
                string keys = MessageQueryInfo.Convert2KeyString(data.Filter);
                if (string.IsNullOrEmpty(keys))
                {
                    keys = "";
                }

                int messageLength2 = 7 + Encoding.UTF8.GetByteCount(data.AppName) + Encoding.UTF8.GetByteCount(data.ComputerName) + Encoding.UTF8.GetByteCount(keys);
                byte[] bytesData = new byte[2 + messageLength2];

                Buffer.BlockCopy(BitConverter.GetBytes(messageLength2), 0, bytesData, messageLength1, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(data.MTD), 0, bytesData, 2 + messageLength1, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.AppName)), 0, bytesData, 6 + messageLength1, 1);
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.AppName), 0, bytesData, 7 + messageLength1, Encoding.UTF8.GetByteCount(data.AppName));
                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.ComputerName)), 0, bytesData, 7 + Encoding.UTF8.GetByteCount(data.AppName) + messageLength1, 1);
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.ComputerName), 0, bytesData, 7 + Encoding.UTF8.GetByteCount(data.AppName) + 1 + messageLength1, Encoding.UTF8.GetByteCount(data.ComputerName));
                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(keys)), 0, bytesData, 7 + Encoding.UTF8.GetByteCount(data.AppName) + 1 + Encoding.UTF8.GetByteCount(data.ComputerName) + messageLength1, 1);
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(keys), 0, bytesData, 7 + Encoding.UTF8.GetByteCount(data.AppName) + 1 + Encoding.UTF8.GetByteCount(data.ComputerName) + 1 + messageLength1, Encoding.UTF8.GetByteCount(keys));
                byteList.AddRange(bytesData);
                messageLength += messageLength2;
            }

            byte[] countBsData = new byte[4];
            // infos.Count() enumerates the sequence a second time, so infos must yield the same
            // items each time for the count to match the items written.
            Buffer.BlockCopy(BitConverter.GetBytes(infos.Count()), 0, countBsData, 0, 4);
            byteList.InsertRange(0, countBsData);

            // The total takes only two bytes here, unlike the 4-byte totals of the message and
            // table batches.
            byte[] lenBsData = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, lenBsData, 0, 2);
            byteList.InsertRange(0, lenBsData);

            return byteList.ToArray();
        }

        /// <summary>
        /// Decodes a filter block at the cursor into a new MRCFilterInfo through
        /// GetHistoricalParameters, converting times back with ObjectUtility.ELSTimeToDateTime. If
        /// the buffer is null or empty or the total is zero, nothing is consumed and the filter is
        /// built from the defaults below: empty strings, zero times and counts, receiveNew false
        /// and null QueryInfos.
        /// </summary>
        public static MRCFilterInfo GetMRCFilterInfo(byte[] data, ref int nextReadIndex)
        {
            string dbAddress = string.Empty;
            string record = string.Empty;
            string description = string.Empty;
            string well = string.Empty;
            string runNumber = string.Empty;
            uint start = 0;
            uint end = 0;
            uint last = 0;
            string lastMsg = string.Empty;
            uint lastDebug = 0;
            string lastDebugMsg = string.Empty;
            uint lastIndex = 0;
            bool receiveNew = false;
            int getHistoricalCount = 0;
            uint lastSelectionTime = 0;
            string lastSelectionMsg = string.Empty;

            // The as-cast keeps the List that the inner reader builds and stays null when no query
            // infos were decoded.
            List<MessageQueryInfo> infos = GetHistoricalParameters(data, ref dbAddress, ref record, ref description, ref well, ref runNumber, ref start,
            ref end, ref last, ref lastMsg, ref lastDebug, ref lastDebugMsg, ref lastIndex, ref receiveNew, ref getHistoricalCount, ref lastSelectionTime, ref lastSelectionMsg, ref nextReadIndex) as List<MessageQueryInfo>;

            // The five strings go to the constructor; the remaining values are set as properties
            // afterwards.
            MRCFilterInfo filterInfo = new MRCFilterInfo(dbAddress, record, description, well, runNumber);
            filterInfo.Start = ObjectUtility.ELSTimeToDateTime(start);
            filterInfo.End = ObjectUtility.ELSTimeToDateTime(end);
            filterInfo.LastReceived = ObjectUtility.ELSTimeToDateTime(last);
            filterInfo.LastReceivedMessage = lastMsg;
            filterInfo.LastDebugReceived = ObjectUtility.ELSTimeToDateTime(lastDebug);
            filterInfo.LastDebugReceivedMessage = lastDebugMsg;
            filterInfo.LastIndexInAdi = lastIndex;
            filterInfo.ReceiveNewData = receiveNew;
            filterInfo.GetHistoricalMaxCount = getHistoricalCount;
            filterInfo.QueryInfos = infos;
            filterInfo.LastSelectedTimeStamp = ObjectUtility.ELSTimeToDateTime(lastSelectionTime);
            filterInfo.LastSelectedMessage = lastSelectionMsg;

            return filterInfo;
        }
        /// <summary>
        /// Reads the layout written by the 17-argument filter encoder, filling each ref argument
        /// from the owner section and returning the decoded query infos. The cursor ends 6 + total
        /// bytes later, past the total, owner length, owner section, info length and info block, so
        /// callers can read fields that follow the filter. The ref values are written only when the
        /// owner section is present; on the early returns they and the cursor stay untouched.
        /// </summary>
        public static IEnumerable<MessageQueryInfo> GetHistoricalParameters(byte[] data, ref string dbAddress, ref string record, ref string description, ref string well, ref string runNumber, ref uint start,
            ref uint end, ref uint last, ref string lastMsg, ref uint lastDebug, ref string lastDebugMsg, ref uint lastIndex, ref bool receiveNew,
ref int getHistoricalCount, ref uint lastSelectedTime, ref string lastSelectedMessage, ref int nextReadIndex)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            // The total is read as a signed 16-bit value; zero ends the read before the cursor
            // moves.
            int messageLength = BitConverter.ToInt16(data, nextReadIndex);
            if (messageLength == 0)
            {
                return null;
            }
            nextReadIndex += 2;
            int ownerLength = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 2;
            // The owner section is copied out so its fields are read with offsets from 0; a zero
            // owner length skips straight to the query-info block.
            byte[] messagesByte = new byte[ownerLength];
            Buffer.BlockCopy(data, nextReadIndex, messagesByte, 0, ownerLength);

            if (ownerLength != 0)
            {
                int startIndex = 0;

                // Each string's 1-byte prefix is read as an unsigned byte, so lengths from 0 to
                // 255 decode.
                int iCount = messagesByte[startIndex];
                startIndex += 1;
                byte[] byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                dbAddress = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;

                iCount = messagesByte[startIndex];
                startIndex += 1;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                record = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;

                iCount = messagesByte[startIndex];
                startIndex += 1;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                description = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;

                iCount = messagesByte[startIndex];
                startIndex += 1;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                well = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;

                iCount = messagesByte[startIndex];
                startIndex += 1;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                runNumber = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;

                start = BitConverter.ToUInt32(messagesByte, startIndex);
                startIndex += 4;
                end = BitConverter.ToUInt32(messagesByte, startIndex);
                startIndex += 4;
                last = BitConverter.ToUInt32(messagesByte, startIndex);
                startIndex += 4;

                int lastLength = BitConverter.ToUInt16(messagesByte, startIndex);
                startIndex += 2;
                byteData = new byte[lastLength];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, lastLength);
                lastMsg = Encoding.UTF8.GetString(byteData);
                startIndex += lastLength;

                lastDebug = BitConverter.ToUInt32(messagesByte, startIndex);
                startIndex += 4;

                int debugLength = BitConverter.ToUInt16(messagesByte, startIndex);
                startIndex += 2;
                byteData = new byte[debugLength];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, debugLength);
                lastDebugMsg = Encoding.UTF8.GetString(byteData);
                startIndex += debugLength;

                lastIndex = BitConverter.ToUInt32(messagesByte, startIndex);
                startIndex += 4;
                // BitConverter.ToBoolean treats any non-zero byte as true.
                receiveNew = BitConverter.ToBoolean(messagesByte, startIndex);
                startIndex += 1;
                getHistoricalCount = BitConverter.ToInt32(messagesByte, startIndex);
                startIndex += 4;

                lastSelectedTime = BitConverter.ToUInt32(messagesByte, startIndex);
                startIndex += 4;

                int messageLength1 = BitConverter.ToUInt16(messagesByte, startIndex);
                startIndex += 2;
                byteData = new byte[messageLength1];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, messageLength1);
                lastSelectedMessage = Encoding.UTF8.GetString(byteData);
                startIndex += messageLength1;
            }

            // The cursor skips the owner section by its declared length, so the info-length field
            // is found from the header, not from how many bytes the parse above used.
            nextReadIndex += ownerLength;

            int infoLength = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 2;
            // The info block is copied into its own array and parsed with a fresh cursor from 0,
            // so the inner reader's position never mixes with the outer one.
            byte[] infosBytes = new byte[infoLength];
            Buffer.BlockCopy(data, nextReadIndex, infosBytes, 0, infoLength);

            int innerReadIndex = 0;
            IEnumerable<MessageQueryInfo> infos = GetHistoricalParameters(infosBytes, ref innerReadIndex);

            nextReadIndex += infoLength;

            return infos;
        }

        /// <summary>
        /// Decodes a block from GetBytes(IEnumerable&lt;MessageQueryInfo&gt;). A null or empty
        /// buffer gives an empty list, a zero total gives null, and otherwise one MessageQueryInfo
        /// per item in wire order.
        /// </summary>
        public static IEnumerable<MessageQueryInfo> GetHistoricalParameters(byte[] data, ref int nextReadIndex)
        {
            List<MessageQueryInfo> infos = new List<MessageQueryInfo>();

            if (data == null || data.Length == 0)
            {
                return infos;
            }

            int leninfo = BitConverter.ToInt16(data, nextReadIndex);
            if (leninfo == 0)
            {
                return null;
            }

            nextReadIndex += 2;
            // Two bytes of the 4-byte count are read before the cursor skips all four, so counts
            // up to 32767 decode unchanged.
            int infoCount = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 4;

            for (int j = 0; j < infoCount; j++)
            {
                MessageQueryInfo mqInfo = new MessageQueryInfo();

                int dataLength = BitConverter.ToInt16(data, nextReadIndex);
                nextReadIndex += 2;
                byte[] infoBytes = new byte[dataLength];
                Buffer.BlockCopy(data, nextReadIndex, infoBytes, 0, dataLength);

                // Item offsets: MTD at 0, AppName length at 4, AppName at 5, then ComputerName and
                // the key string each after its own length byte.
                mqInfo.MTD = BitConverter.ToInt32(infoBytes, 0);

                int startIndex = 4;

                int iCount = infoBytes[startIndex];
                startIndex += 1;
                byte[] byteData = new byte[iCount];
                Buffer.BlockCopy(infoBytes, startIndex, byteData, 0, iCount);
                mqInfo.AppName = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;

                iCount = infoBytes[startIndex];
                startIndex += 1;
                byteData = new byte[iCount];
                Buffer.BlockCopy(infoBytes, startIndex, byteData, 0, iCount);
                mqInfo.ComputerName = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;

                iCount = infoBytes[startIndex];
                startIndex += 1;
                byteData = new byte[iCount];
                Buffer.BlockCopy(infoBytes, startIndex, byteData, 0, iCount);
                mqInfo.Filter = MessageQueryInfo.Convert2KeyList(Encoding.UTF8.GetString(byteData));

                // The cursor moves by the item's declared length, so the next item is found even
                // though the fields were read from a copy.
                nextReadIndex += dataLength;

                infos.Add(mqInfo);
            }

            return infos;
        }
        /// <summary>
        /// Reads the handshake written by GetBytes(server, record, description, well, runNumber,
        /// lastID): 2-byte length, five strings behind 1-byte prefixes and a 2-byte lastMGCID.
        /// Values return through the ref arguments; on a null or empty buffer or a zero length
        /// nothing is read and the cursor stays put. Since two bytes of the ID travel, a lastID of
        /// 70000 arrives as 4464 (70000 − 65536).
        /// </summary>
        public static void GetHandShakeParameters(byte[] data, ref string server, ref string record, ref string description, ref string well, ref string runNumber, ref int lastMGCID, ref int nextReadIndex)
        {
            if (data == null || data.Length == 0)
            {
                return;
            }

            // countLength is the size of each string's prefix: the strings carry 1-byte byte
            // counts.
            int countLength = 1;
            int messageLength = BitConverter.ToInt16(data, nextReadIndex);
            if (messageLength == 0)
            {
                return;
            }
            nextReadIndex += 2;
            byte[] messagesByte = new byte[messageLength];
            Buffer.BlockCopy(data, nextReadIndex, messagesByte, 0, messageLength);

            if (messageLength != 0)
            {
                int startIndex = 0;

                int iCount = messagesByte[startIndex];
                startIndex += countLength;
                byte[] byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                server = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;

                iCount = messagesByte[startIndex];
                startIndex += countLength;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                record = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;
                iCount = messagesByte[startIndex];
                startIndex += countLength;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                description = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;
                iCount = messagesByte[startIndex];
                startIndex += countLength;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                well = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;
                iCount = messagesByte[startIndex];
                startIndex += countLength;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                runNumber = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;
                // The ID is read unsigned, so values from 0 to 65535 return as written.
                lastMGCID = BitConverter.ToUInt16(messagesByte, startIndex);
                startIndex += 2;
            }
            // The cursor moves by the declared length, which includes the five prefixes, the
            // strings and the ID.
            nextReadIndex += messageLength;
        }

        /// <summary>
        /// Same as GetHandShakeParameters except the trailing ID is a full 4-byte Int32, matching
        /// GetBytesForCommonCode.
        /// </summary>
        public static void GetHandShakeForCommonCodeParameters(byte[] data, ref string server, ref string record, ref string description, ref string well, ref string runNumber, ref int lastCodeID, ref int nextReadIndex)
        {
            if (data == null || data.Length == 0)
            {
                return;
            }

            int countLength = 1;
            int messageLength = BitConverter.ToInt16(data, nextReadIndex);
            if (messageLength == 0)
            {
                return;
            }
            nextReadIndex += 2;
            byte[] messagesByte = new byte[messageLength];
            Buffer.BlockCopy(data, nextReadIndex, messagesByte, 0, messageLength);

            if (messageLength != 0)
            {
                int startIndex = 0;

                int iCount = messagesByte[startIndex];
                startIndex += countLength;
                byte[] byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                server = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;

                iCount = messagesByte[startIndex];
                startIndex += countLength;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                record = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;
                iCount = messagesByte[startIndex];
                startIndex += countLength;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                description = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;
                iCount = messagesByte[startIndex];
                startIndex += countLength;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                well = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;
                iCount = messagesByte[startIndex];
                startIndex += countLength;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                runNumber = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;
                lastCodeID = BitConverter.ToInt32(messagesByte, startIndex);
                startIndex += 4;
            }
            nextReadIndex += messageLength;
        }

        /// <summary>
        /// Encodes a shorter history request without server or time fields: 2-byte total, 2-byte
        /// owner length, record, description, well and runNumber behind 1-byte prefixes, a 1-byte
        /// receiveNew flag, then the 2-byte query-info length and block. With empty strings and
        /// null infos, the owner length is 4 + 1 = 5, the total 9 and the array 15 bytes.
        /// GetDEXHistoricalParameters reads it.
        /// </summary>
        public static byte[] GetBytes(string record, string description, string well, string runNumber, bool receiveNew, IEnumerable<MessageQueryInfo> infos)
        {
            byte[] bsInfos = GetBytes(infos);

            if (string.IsNullOrEmpty(record))
            {
                record = "";
            }
            if (string.IsNullOrEmpty(well))
            {
                well = "";
            }
            if (string.IsNullOrEmpty(description))
            {
                description = "";
            }
            if (string.IsNullOrEmpty(runNumber))
            {
                runNumber = "";
            }

            int ownerLength = 4 + Encoding.UTF8.GetByteCount(record) + Encoding.UTF8.GetByteCount(description) + Encoding.UTF8.GetByteCount(well) + Encoding.UTF8.GetByteCount(runNumber) + 1;

            int messageLength = ownerLength + bsInfos.Length;

            byte[] bytesData = new byte[2 + 2 + 2 + messageLength];

            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, bytesData, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(ownerLength), 0, bytesData, 2, 2);

            int startIndex = 4;

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(record)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(record), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(record));
            startIndex += Encoding.UTF8.GetByteCount(record);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(description)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(description), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(description));
            startIndex += Encoding.UTF8.GetByteCount(description);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(well)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(well), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(well));
            startIndex += Encoding.UTF8.GetByteCount(well);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(runNumber)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(runNumber), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(runNumber));
            startIndex += Encoding.UTF8.GetByteCount(runNumber);

            Buffer.BlockCopy(BitConverter.GetBytes(receiveNew), 0, bytesData, startIndex, 1);
            startIndex += 1;

            Buffer.BlockCopy(BitConverter.GetBytes(bsInfos.Length), 0, bytesData, startIndex, 2);
            startIndex += 2;
            Buffer.BlockCopy(bsInfos, 0, bytesData, startIndex, bsInfos.Length);

            return bytesData;
        }

        /// <summary>
        /// Reads the request written by the six-argument GetBytes above under the same cursor rules
        /// as the long GetHistoricalParameters: ref values change only when the owner section is
        /// present, and the cursor ends 6 + total bytes later.
        /// </summary>
        public static IEnumerable<MessageQueryInfo> GetDEXHistoricalParameters(byte[] data, ref string record, ref string description, ref string well, ref string runNumber, ref bool receiveNew, ref int nextReadIndex)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            int messageLength = BitConverter.ToInt16(data, nextReadIndex);
            if (messageLength == 0)
            {
                return null;
            }
            nextReadIndex += 2;
            int ownerLength = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 2;
            byte[] messagesByte = new byte[ownerLength];
            Buffer.BlockCopy(data, nextReadIndex, messagesByte, 0, ownerLength);

            if (ownerLength != 0)
            {
                int startIndex = 0;

                int iCount = messagesByte[startIndex];
                startIndex += 1;
                byte[] byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                record = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;

                iCount = messagesByte[startIndex];
                startIndex += 1;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                description = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;

                iCount = messagesByte[startIndex];
                startIndex += 1;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                well = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;

                iCount = messagesByte[startIndex];
                startIndex += 1;
                byteData = new byte[iCount];
                Buffer.BlockCopy(messagesByte, startIndex, byteData, 0, iCount);
                runNumber = Encoding.UTF8.GetString(byteData);
                startIndex += iCount;

                receiveNew = BitConverter.ToBoolean(messagesByte, startIndex);
                startIndex += 1;
            }

            nextReadIndex += ownerLength;

            int infoLength = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 2;
            byte[] infosBytes = new byte[infoLength];
            Buffer.BlockCopy(data, nextReadIndex, infosBytes, 0, infoLength);

            int innerReadIndex = 0;
            IEnumerable<MessageQueryInfo> infos = GetHistoricalParameters(infosBytes, ref innerReadIndex);

            nextReadIndex += infoLength;

            return infos;
        }

        /// <summary>
        /// Encodes the handshake read by GetHandShakeParameters: a 2-byte length L = 5 prefixes +
        /// string bytes + 2, the five strings behind 1-byte prefixes, and the low two bytes of
        /// lastID. With all strings empty, L = 7 and the array is 9 bytes.
        /// </summary>
        public static byte[] GetBytes(string server, string record, string description, string well, string runNumber, int lastID)
        {
            if (string.IsNullOrEmpty(server))
            {
                server = "";
            }
            if (string.IsNullOrEmpty(record))
            {
                record = "";
            }
            if (string.IsNullOrEmpty(well))
            {
                well = "";
            }
            if (string.IsNullOrEmpty(description))
            {
                description = "";
            }
            if (string.IsNullOrEmpty(runNumber))
            {
                runNumber = "";
            }

            int messageLength = 5 + Encoding.UTF8.GetByteCount(server) + Encoding.UTF8.GetByteCount(record) + Encoding.UTF8.GetByteCount(description) + Encoding.UTF8.GetByteCount(well) + Encoding.UTF8.GetByteCount(runNumber) + 2;
            byte[] bytesData = new byte[2 + messageLength];

            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, bytesData, 0, 2);

            int startIndex = 2;

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(server)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(server), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(server));
            startIndex += Encoding.UTF8.GetByteCount(server);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(record)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(record), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(record));
            startIndex += Encoding.UTF8.GetByteCount(record);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(description)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(description), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(description));
            startIndex += Encoding.UTF8.GetByteCount(description);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(well)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(well), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(well));
            startIndex += Encoding.UTF8.GetByteCount(well);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(runNumber)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(runNumber), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(runNumber));
            startIndex += Encoding.UTF8.GetByteCount(runNumber);

            // Only two bytes of lastID are kept; the reader restores them as an unsigned 16-bit
            // value.
            Buffer.BlockCopy(BitConverter.GetBytes(lastID), 0, bytesData, startIndex, 2);
            startIndex += 2;

            return bytesData;
        }

        /// <summary>
        /// Same layout as the handshake encoder above but with a 4-byte lastID, so L = 5 + string
        /// bytes + 4; GetHandShakeForCommonCodeParameters reads it.
        /// </summary>
        public static byte[] GetBytesForCommonCode(string server, string record, string description, string well, string runNumber, int lastID)
        {
            if (string.IsNullOrEmpty(server))
            {
                server = "";
            }
            if (string.IsNullOrEmpty(record))
            {
                record = "";
            }
            if (string.IsNullOrEmpty(well))
            {
                well = "";
            }
            if (string.IsNullOrEmpty(description))
            {
                description = "";
            }
            if (string.IsNullOrEmpty(runNumber))
            {
                runNumber = "";
            }

            int messageLength = 5 + Encoding.UTF8.GetByteCount(server) + Encoding.UTF8.GetByteCount(record) + Encoding.UTF8.GetByteCount(description) + Encoding.UTF8.GetByteCount(well) + Encoding.UTF8.GetByteCount(runNumber) + 4;
            byte[] bytesData = new byte[2 + messageLength];

            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, bytesData, 0, 2);

            int startIndex = 2;

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(server)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(server), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(server));
            startIndex += Encoding.UTF8.GetByteCount(server);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(record)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(record), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(record));
            startIndex += Encoding.UTF8.GetByteCount(record);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(description)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(description), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(description));
            startIndex += Encoding.UTF8.GetByteCount(description);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(well)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(well), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(well));
            startIndex += Encoding.UTF8.GetByteCount(well);

            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(runNumber)), 0, bytesData, startIndex, 1);
            startIndex += 1;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(runNumber), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(runNumber));
            startIndex += Encoding.UTF8.GetByteCount(runNumber);

            Buffer.BlockCopy(BitConverter.GetBytes(lastID), 0, bytesData, startIndex, 4);
            startIndex += 4;

            return bytesData;
        }


        /// <summary>
        /// Encodes strings as a 4-byte total, a 4-byte count and each non-empty string behind a
        /// 2-byte byte count. Null and empty entries are skipped in both body and count. The total
        /// is 4 plus the string byte counts without the prefixes: for ["ab", "", "c"] it is 7, the
        /// count is 2 and the output is 15 bytes.
        /// </summary>
        public static byte[] GetBytes(IList<string> value)
        {
            List<byte> byteList = new List<byte>();
            int messageLength = 4;
            int messageLength1 = 0;

            // A null or empty list yields four zero bytes, which GetStringListFromBytes decodes as
            // null, not as an empty list.
            if (value == null || value.Count == 0)
            {
                return new byte[4]; // end
            }

            foreach (string data in value)
            {
                if (string.IsNullOrEmpty(data))
                {
                    continue;
                }

                int messageLength2 = Encoding.UTF8.GetByteCount(data);
                byte[] bytesData = new byte[2 + messageLength2];

                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data)), 0, bytesData, messageLength1, 2);
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(data), 0, bytesData, 2 + messageLength1, Encoding.UTF8.GetByteCount(data));

                byteList.AddRange(bytesData);
                messageLength += Encoding.UTF8.GetByteCount(data);
            }
            byte[] countBsData = new byte[4];
            // The count uses the same emptiness test as the loop, so it equals the number of
            // strings written.
            Buffer.BlockCopy(BitConverter.GetBytes(value.Count(x => !string.IsNullOrEmpty(x))), 0, countBsData, 0, 4);
            byteList.InsertRange(0, countBsData);

            byte[] lenBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, lenBsData, 0, 4);
            byteList.InsertRange(0, lenBsData);

            return byteList.ToArray();
        }

        /// <summary>
        /// Returns an empty list for a null or empty buffer but null for a zero total, so callers
        /// must handle both. Each string is read by its own 2-byte prefix, and the cursor ends
        /// after the last one.
        /// </summary>
        public static IList<string> GetStringListFromBytes(byte[] data, ref int nextReadIndex)
        {
            List<string> result = new List<string>();

            if (data == null || data.Length == 0)
            {
                return result;
            }

            int strCountLen = BitConverter.ToInt32(data, nextReadIndex);

            if (strCountLen == 0)
            {
                return null;
            }
            nextReadIndex = nextReadIndex + 4;
            byte[] strCountBytes = new byte[strCountLen];
            Buffer.BlockCopy(data, nextReadIndex, strCountBytes, 0, strCountLen);

            // Two bytes of the 4-byte count are read and all four are skipped.
            int count = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 4;
            for (int i = 0; i < count; i++)
            {
                int strLength = BitConverter.ToInt16(data, nextReadIndex);
                nextReadIndex += 2;

                byte[] bsItem = new byte[strLength];
                Buffer.BlockCopy(data, nextReadIndex, bsItem, 0, strLength);

                string strItem = Encoding.UTF8.GetString(bsItem);
                
                nextReadIndex = nextReadIndex + strLength;

                result.Add(strItem);
            }
            return result;
        }

        #endregion



        /// <summary>
        /// Encodes a summary as a 4-byte length, TotalCount (4), SelectedTimeStamp (4), the
        /// selected message behind a 2-byte prefix, SelectItemIndex (4), the indexer block's 4-byte
        /// length and the block from GetBytes(List&lt;MRCIndexer&gt;). With an empty message and
        /// null indexers (4 bytes), the length is 4 + 4 + 2 + 4 + 4 + 4 = 22 and the array 26
        /// bytes. GetHistoricalSummaryInfo reads it.
        /// </summary>
        public static byte[] GetBytes(MRCHistoricalSummaryInfo info)
        {
            byte[] bsIndexer = GetBytes(info.Indexers);

            // Writes "" back into info when SelectedMessage is null or empty, changing the
            // caller's object.
            if (string.IsNullOrEmpty(info.SelectedMessage))
            {
                info.SelectedMessage = "";
            }

            int messageLength = 4/*total*/ + 4 /*last selected time*/ + 2 /*last selected msg len*/ + bsIndexer.Length + Encoding.UTF8.GetByteCount(info.SelectedMessage) + 4 /*select item index*/ + 4 /*information length*/;
            byte[] bytesData = new byte[4 + messageLength];

            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, bytesData, 0, 4);

            int startIndex = 4;
            Buffer.BlockCopy(BitConverter.GetBytes(info.TotalCount), 0, bytesData, startIndex, 4);
            startIndex += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(info.SelectedTimeStamp), 0, bytesData, startIndex, 4);
            startIndex += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(info.SelectedMessage)), 0, bytesData, startIndex, 2);
            startIndex += 2;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(info.SelectedMessage), 0, bytesData, startIndex, Encoding.UTF8.GetByteCount(info.SelectedMessage));
            startIndex += Encoding.UTF8.GetByteCount(info.SelectedMessage);
            Buffer.BlockCopy(BitConverter.GetBytes(info.SelectItemIndex), 0, bytesData, startIndex, 4);
            startIndex += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(bsIndexer.Length), 0, bytesData, startIndex, 4);
            startIndex += 4;
            Buffer.BlockCopy(bsIndexer, 0, bytesData, startIndex, bsIndexer.Length);

            return bytesData;
        }

        /// <summary>
        /// Encodes indexers as a 4-byte total, 4-byte count and per item a 2-byte length followed
        /// by FirstDateTime (4), FirstMessage behind a 2-byte prefix, DateTime (4), Message behind
        /// a 2-byte prefix, LastIndex (4), Count (4), DebugType (1) and PageIndex (2). Each item's
        /// length is 23 plus the two strings' byte counts, and the total adds these to 4 without
        /// the per-item prefixes.
        /// </summary>
        public static byte[] GetBytes(List<MRCIndexer> indexers)
        {
            List<byte> byteList = new List<byte>();
            int messageLength = 4;//4 is for high position 4 byte store number messages.
            // A null list gives four zero bytes, decoded as null by GetHistoricalIndexer; an empty
            // list gives total 4 and count 0, decoded as an empty list.
            if (indexers == null)
            {
                return new byte[4]; // end
            }

            foreach (MRCIndexer data in indexers)
            {
                // A null item drops everything and returns two zero bytes.
                if (data == null)
                {
                    return new byte[2]; // end
                }

                if (string.IsNullOrEmpty(data.FirstMessage))
                {
                    data.FirstMessage = "";
                }

                if (string.IsNullOrEmpty(data.Message))
                {
                    data.Message = "";
                }

                int iLen = 0;

                if (string.IsNullOrEmpty(data.Message))
                {
                    data.Message = "";
                }

                int bsLen = 4/*First DateTime*/ + 2 /*First Len*/ + 4/*DateTime*/ + 2 /*Message Length*/ + 4/*LastIndex*/ + 4/*Count*/ + 1/*DebugType*/ + 2 /*Page Index*/ + Encoding.UTF8.GetByteCount(data.Message) + Encoding.UTF8.GetByteCount(data.FirstMessage);

                byte[] bytesData = new byte[2 + bsLen];

                Buffer.BlockCopy(BitConverter.GetBytes(bsLen), 0, bytesData, 0, 2);
                iLen += 2;

                Buffer.BlockCopy(BitConverter.GetBytes(data.FirstDateTime), 0, bytesData, iLen, 4);
                iLen += 4;

                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.FirstMessage)), 0, bytesData, iLen, 2);
                iLen += 2;
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.FirstMessage), 0, bytesData, iLen, Encoding.UTF8.GetByteCount(data.FirstMessage));
                iLen += Encoding.UTF8.GetByteCount(data.FirstMessage);

                Buffer.BlockCopy(BitConverter.GetBytes(data.DateTime), 0, bytesData, iLen, 4);
                iLen += 4;

                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(data.Message)), 0, bytesData, iLen, 2);
                iLen += 2;
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(data.Message), 0, bytesData, iLen, Encoding.UTF8.GetByteCount(data.Message));
                iLen += Encoding.UTF8.GetByteCount(data.Message);

                Buffer.BlockCopy(BitConverter.GetBytes(data.LastIndex), 0, bytesData, iLen, 4);
                iLen += 4;

                Buffer.BlockCopy(BitConverter.GetBytes(data.Count), 0, bytesData, iLen, 4);
                iLen += 4;

                // DebugType is narrowed to its byte value, so only enum values from 0 to 255
                // survive; the reader rebuilds the enum from that byte with Enum.ToObject.
                Buffer.BlockCopy(BitConverter.GetBytes((short)(byte)data.DebugType), 0, bytesData, iLen, 1);
                iLen += 1;

                Buffer.BlockCopy(BitConverter.GetBytes(data.PageIndex), 0, bytesData, iLen, 2);
                iLen += 2;

                byteList.AddRange(bytesData);
                messageLength += bsLen;
            }

            byte[] countBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(indexers.Count()), 0, countBsData, 0, 4);
            byteList.InsertRange(0, countBsData);

            byte[] lenBsData = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(messageLength), 0, lenBsData, 0, 4);
            byteList.InsertRange(0, lenBsData);

            return byteList.ToArray();
        }

        /// <summary>
        /// Decodes a summary written by GetBytes(MRCHistoricalSummaryInfo), reading the fixed
        /// fields straight from data and the indexer block through a fresh inner cursor. A null or
        /// empty buffer or a zero length returns null without moving the cursor.
        /// </summary>
        public static MRCHistoricalSummaryInfo GetHistoricalSummaryInfo(byte[] data, ref int nextReadIndex)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            MRCHistoricalSummaryInfo info = new MRCHistoricalSummaryInfo();

            int messageLength = BitConverter.ToInt32(data, nextReadIndex);
            if (messageLength == 0)
            {
                return null;
            }
            nextReadIndex += 4;
            if (messageLength != 0)
            {
                info.TotalCount = BitConverter.ToInt32(data, nextReadIndex);
                nextReadIndex += 4;

                uint selectedTime = BitConverter.ToUInt32(data, nextReadIndex);
                nextReadIndex += 4;

                int msgLen = BitConverter.ToUInt16(data, nextReadIndex);
                nextReadIndex += 2;

                byte[] bytesData = new byte[msgLen];
                Buffer.BlockCopy(data, nextReadIndex, bytesData, 0, msgLen);
                string selectedMessage = Encoding.UTF8.GetString(bytesData);
                nextReadIndex += msgLen;

                uint selectedItemIndex = BitConverter.ToUInt32(data, nextReadIndex);
                nextReadIndex += 4;

                info.SelectedMessage = selectedMessage;
                info.SelectedTimeStamp = selectedTime;
                info.SelectItemIndex = selectedItemIndex;
            }

            // The indexer block's length comes from the buffer, and the outer cursor skips it by
            // that amount after GetHistoricalIndexer has parsed the copy.
            int indexerLength = BitConverter.ToInt32(data, nextReadIndex);
            nextReadIndex += 4;
            byte[] indexeBytes = new byte[indexerLength];
            Buffer.BlockCopy(data, nextReadIndex, indexeBytes, 0, indexerLength);

            int innerReadIndex = 0;
            List<MRCIndexer> indexers = GetHistoricalIndexer(indexeBytes, ref innerReadIndex);

            nextReadIndex += indexerLength;
            info.Indexers = indexers;

            return info;
        }

        /// <summary>
        /// Returns an empty list for a null or empty buffer, null for a zero total, and otherwise
        /// one MRCIndexer per item. Each item is read from its own copy by its 2-byte length, so
        /// the cursor moves 2 + length per item.
        /// </summary>
        public static List<MRCIndexer> GetHistoricalIndexer(byte[] data, ref int nextReadIndex)
        {
            List<MRCIndexer> indexers = new List<MRCIndexer>();

            if (data == null || data.Length == 0)
            {
                return indexers;
            }

            int length = BitConverter.ToInt32(data, nextReadIndex);

            if (length == 0)
            {
                return null;
            }

            nextReadIndex += 4;
            // As in the other list readers, two bytes of the 4-byte count are read and four are
            // skipped.
            int indexerCount = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 4;

            for (int j = 0; j < indexerCount; j++)
            {
                MRCIndexer indexer = new MRCIndexer();

                int dataLength = BitConverter.ToInt16(data, nextReadIndex);
                nextReadIndex += 2;
                byte[] indexerBytes = new byte[dataLength];
                Buffer.BlockCopy(data, nextReadIndex, indexerBytes, 0, dataLength);
                indexer.FirstDateTime = BitConverter.ToUInt32(indexerBytes, 0);
                int iLen = 4;
                int firstMsgLen = BitConverter.ToUInt16(indexerBytes, iLen);
                iLen += 2;
                byte[] firstMsgBytes = new byte[firstMsgLen];
                Buffer.BlockCopy(indexerBytes, iLen, firstMsgBytes, 0, firstMsgLen);
                indexer.FirstMessage = Encoding.UTF8.GetString(firstMsgBytes);
                iLen += firstMsgLen;

                indexer.DateTime = BitConverter.ToUInt32(indexerBytes, iLen);
                iLen += 4;

                int msgLen = BitConverter.ToUInt16(indexerBytes, iLen);
                iLen += 2;
                byte[] msgBytes = new byte[msgLen];
                Buffer.BlockCopy(indexerBytes, iLen, msgBytes, 0, msgLen);
                indexer.Message = Encoding.UTF8.GetString(msgBytes);
                iLen += msgLen;

                indexer.LastIndex = BitConverter.ToUInt32(indexerBytes, iLen);
                iLen += 4;

                indexer.Count = BitConverter.ToInt32(indexerBytes, iLen);
                iLen += 4;

                indexer.DebugType = (DebugTypes)Enum.ToObject(typeof(DebugTypes), indexerBytes[iLen]);
                iLen += 1;

                indexer.PageIndex = BitConverter.ToInt16(indexerBytes, iLen);
                iLen += 2;

                nextReadIndex += dataLength;

                indexers.Add(indexer);
            }

            return indexers;
        }

        /// <summary>
        /// Appends search settings after the filter block: the term behind a 2-byte prefix,
        /// SearchTimeStamp (4), the low byte of SearchCondition, and MatchCase and MatchWholeWord
        /// (1 byte each). GetSearchInfo reads it.
        /// </summary>
        public static byte[] GetBytes(MLSSearchInfo info)
        {
            byte[] bsFilter = GetBytes(info.FilterInfo);

            // The filter block's first two bytes hold its total, and the block is 6 bytes longer
            // than that, so iLen is the whole filter length: a total of 44 gives iLen 50.
            int iLen = BitConverter.ToInt16(bsFilter, 0) + 6;

            string searchTerm = info.SearchTerm;
            uint searchTimeStamp = info.SearchTimeStamp;
            uint searchCondition = info.SearchCondition;
            bool matchCase = info.MatchCase;
            bool matchWholeWord = info.MatchWholeWord;

            // SearchTerm must be non-null, since Encoding.UTF8.GetBytes throws on a null string.
            byte[] bsTerm = Encoding.UTF8.GetBytes(searchTerm);

            // The trailing 4 + 1 + 2 bytes cover the timestamp and the three one-byte fields.
            byte[] bsInfo = new byte[iLen + 2 + bsTerm.Length + 4 + 1 + 2];

            int tPos = iLen;
            Buffer.BlockCopy(bsFilter, 0, bsInfo, 0, iLen);
            Buffer.BlockCopy(BitConverter.GetBytes(bsTerm.Length), 0, bsInfo, tPos, 2);
            tPos += 2;
            Buffer.BlockCopy(bsTerm, 0, bsInfo, tPos, bsTerm.Length);
            tPos += bsTerm.Length;
            Buffer.BlockCopy(BitConverter.GetBytes(searchTimeStamp), 0, bsInfo, tPos, 4);
            tPos += 4;
            // Only the low byte of SearchCondition is written, so values above 255 lose their
            // upper bits.
            Buffer.BlockCopy(BitConverter.GetBytes(searchCondition), 0, bsInfo, tPos, 1);
            tPos += 1;
            Buffer.BlockCopy(BitConverter.GetBytes(matchCase), 0, bsInfo, tPos, 1);
            tPos += 1;
            Buffer.BlockCopy(BitConverter.GetBytes(matchWholeWord), 0, bsInfo, tPos, 1);
            tPos += 1;

            return bsInfo;
        }

        /// <summary>
        /// Writes the filter block, the search settings as in GetBytes(MLSSearchInfo), an IsFinised
        /// byte, a 4-byte item count and each matched item: 2-byte length, Index (4), DateTime (4),
        /// Code (2) and the message behind a 2-byte prefix. Each item length is 12 plus the message
        /// bytes. GetSearchResult reads it.
        /// </summary>
        public static byte[] GetBytes(MLSSearchResult result)
        {
            List<byte> list = new List<byte>();

            byte[] bsFilter = GetBytes(result.FilterInfo);
            list.AddRange(bsFilter);

            string searchTerm = result.SearchTerm;
            uint searchTimeStamp = result.SearchTimeStamp;
            uint searchCondition = result.SearchCondition;
            bool matchCase = result.MatchCase;
            bool matchWholeWord = result.MatchWholeWord;
            bool finished = result.IsFinised;

            byte[] lenByte = new byte[2];
            byte[] bsTerm = Encoding.UTF8.GetBytes(searchTerm);
            Buffer.BlockCopy(BitConverter.GetBytes(bsTerm.Length), 0, lenByte, 0, 2);
            list.AddRange(lenByte);

            byte[] cByte = new byte[bsTerm.Length];
            Buffer.BlockCopy(bsTerm, 0, cByte, 0, bsTerm.Length);
            list.AddRange(cByte);

            byte[] tmByte = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(searchTimeStamp), 0, tmByte, 0, 4);
            list.AddRange(tmByte);

            byte[] conByte = new byte[1];
            Buffer.BlockCopy(BitConverter.GetBytes(searchCondition), 0, conByte, 0, 1);
            list.AddRange(conByte);

            byte[] caseByte = new byte[1];
            Buffer.BlockCopy(BitConverter.GetBytes(matchCase), 0, caseByte, 0, 1);
            list.AddRange(caseByte);

            byte[] wordByte = new byte[1];
            Buffer.BlockCopy(BitConverter.GetBytes(matchWholeWord), 0, wordByte, 0, 1);
            list.AddRange(wordByte);

            byte[] finishedByte = new byte[1];
            Buffer.BlockCopy(BitConverter.GetBytes(finished), 0, finishedByte, 0, 1);
            list.AddRange(finishedByte);

            // IndexResults must be non-null; its Count goes before the items so the reader knows
            // how many follow.
            IList<MLSSearchMatchedItem> items = result.IndexResults;
            byte[] countByte = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(items.Count), 0, countByte, 0, 4);
            list.AddRange(countByte);

            foreach (MLSSearchMatchedItem item in items)
            {
                // A null item discards the whole result and returns two zero bytes.
                if (item == null)
                {
                    return new byte[2];
                }

                if (string.IsNullOrEmpty(item.Message))
                {
                    item.Message = "";
                }

                int loop = (4 + 4 + 2 + 2) + Encoding.UTF8.GetByteCount(item.Message);
                int tPos = 0;

                byte[] bsInfo = new byte[2 + loop];

                Buffer.BlockCopy(BitConverter.GetBytes(loop), 0, bsInfo, tPos, 2);
                tPos += 2;
                Buffer.BlockCopy(BitConverter.GetBytes(item.Index), 0, bsInfo, tPos, 4);
                tPos += 4;
                Buffer.BlockCopy(BitConverter.GetBytes(item.DateTime), 0, bsInfo, tPos, 4);
                tPos += 4;
                Buffer.BlockCopy(BitConverter.GetBytes(item.Code), 0, bsInfo, tPos, 2);
                tPos += 2;
                Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(item.Message)), 0, bsInfo, tPos, 2);
                tPos += 2;
                Buffer.BlockCopy(Encoding.UTF8.GetBytes(item.Message), 0, bsInfo, tPos, Encoding.UTF8.GetByteCount(item.Message));
                tPos += Encoding.UTF8.GetByteCount(item.Message);

                list.AddRange(bsInfo);
            }

            return list.ToArray();
        }



        /// <summary>
        /// Reads a filter block with GetMRCFilterInfo, which leaves the cursor just after it, then
        /// the search term, timestamp, condition byte and the two flags. GetMRCFilterInfo returns a
        /// new object on every path, so filterInfo.GetHistoricalMaxCount can be passed as the third
        /// constructor argument.
        /// </summary>
        public static MLSSearchInfo GetSearchInfo(byte[] data, ref int nextReadIndex)
        {
            string searchTerm = string.Empty;
            uint searchTimeStamp = 0;
            uint searchCondition = 0;
            // These defaults are overwritten below on every successful read; they are not
            // fallbacks.
            bool matchCase = true;
            bool matchWholeWord = true;

            MRCFilterInfo filterInfo = GetMRCFilterInfo(data, ref nextReadIndex);

            int iLen = BitConverter.ToUInt16(data, nextReadIndex);
            nextReadIndex += 2;

            byte[] bsTerm = new byte[iLen];
            Buffer.BlockCopy(data, nextReadIndex, bsTerm, 0, iLen);
            searchTerm = Encoding.UTF8.GetString(bsTerm);
            nextReadIndex += iLen;

            searchTimeStamp = BitConverter.ToUInt32(data, nextReadIndex);
            nextReadIndex += 4;

            // The condition is a single unsigned byte, matching the one byte the encoder keeps.
            searchCondition = data[nextReadIndex];
            nextReadIndex += 1;

            matchCase = BitConverter.ToBoolean(data, nextReadIndex);
            nextReadIndex += 1;

            matchWholeWord = BitConverter.ToBoolean(data, nextReadIndex);
            nextReadIndex += 1;

            return new MLSSearchInfo(searchTerm, filterInfo, filterInfo.GetHistoricalMaxCount)
            {
                SearchTimeStamp = searchTimeStamp,
                SearchCondition = searchCondition,
                MatchWholeWord = matchWholeWord,
                MatchCase = matchCase
            };
        }

        /// <summary>
        /// Reads the layout of GetBytes(MLSSearchResult): filter, term, timestamp, condition, three
        /// flags, the 4-byte count, then that many matched items.
        /// </summary>
        public static MLSSearchResult GetSearchResult(byte[] data, ref int nextReadIndex)
        {
            MRCFilterInfo filterInfo = GetMRCFilterInfo(data, ref nextReadIndex);

            byte[] bytesData;

            int iLen = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 2;

            bytesData = new byte[iLen];
            Buffer.BlockCopy(data, nextReadIndex, bytesData, 0, iLen);
            string searchTerm = Encoding.UTF8.GetString(bytesData);
            nextReadIndex += iLen;

            uint searchTimeStamp = BitConverter.ToUInt32(data, nextReadIndex);
            nextReadIndex += 4;

            uint searchCondition = data[nextReadIndex];
            nextReadIndex += 1;

            bool matchCase = BitConverter.ToBoolean(data, nextReadIndex);
            nextReadIndex += 1;

            bool matchWholeWord = BitConverter.ToBoolean(data, nextReadIndex);
            nextReadIndex += 1;

            bool finished = BitConverter.ToBoolean(data, nextReadIndex);
            nextReadIndex += 1;

            // The count decides how many items are read; nothing else marks the end of the list.
            int count = BitConverter.ToInt32(data, nextReadIndex);
            nextReadIndex += 4;

            IList<MLSSearchMatchedItem> list = new List<MLSSearchMatchedItem>();

            for (int i = 0; i < count; i++)
            {
                uint index = 0;
                int code = 0;
                string message = string.Empty;

                // The item's 2-byte length is read and discarded; fields are then read straight
                // from data, so the cursor relies on each field's fixed size and the message's own
                // prefix.
                BitConverter.ToUInt16(data, nextReadIndex);
                nextReadIndex += 2;

                // The first two 4-byte values go to the MLSSearchMatchedItem constructor in wire
                // order, as hashKey and then index, followed by the code and message.
                int hashKey = BitConverter.ToInt32(data, nextReadIndex);
                nextReadIndex += 4;

                index = BitConverter.ToUInt32(data, nextReadIndex);
                nextReadIndex += 4;

                code = BitConverter.ToUInt16(data, nextReadIndex);
                nextReadIndex += 2;

                iLen = BitConverter.ToUInt16(data, nextReadIndex);
                nextReadIndex += 2;
                bytesData = new byte[iLen];
                Buffer.BlockCopy(data, nextReadIndex, bytesData, 0, iLen);
                message = Encoding.UTF8.GetString(bytesData);
                nextReadIndex += iLen;

                MLSSearchMatchedItem item = new MLSSearchMatchedItem(hashKey, index, code, message);
                list.Add(item);
            }

            return new MLSSearchResult(searchTerm, filterInfo, list)
            {
                SearchTimeStamp = searchTimeStamp,
                SearchCondition = searchCondition,
                MatchCase = matchCase,
                MatchWholeWord = matchWholeWord,
                IsFinised = finished
            };
        }

        /// <summary>
        /// Appends the export file name behind a 2-byte prefix and the 4-byte ExportFileType to the
        /// filter block, sized with the same iLen = total + 6 rule as the search encoder.
        /// GetexportInfo reads it.
        /// </summary>
        public static byte[] GetBytes(MLSExportInfo info)
        {
            byte[] bsFilter = GetBytes(info.FilterInfo);

            int iLen = BitConverter.ToInt16(bsFilter, 0) + 6;

            string fileName = info.ExportFileName;
            int type = info.ExportFileType;

            byte[] bsInfo = new byte[iLen + 2 + Encoding.UTF8.GetByteCount(fileName) + 4];

            int tPos = iLen;
            Buffer.BlockCopy(bsFilter, 0, bsInfo, 0, iLen);
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(fileName)), 0, bsInfo, tPos, 2);
            tPos += 2;
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(fileName), 0, bsInfo, tPos, Encoding.UTF8.GetByteCount(fileName));
            tPos += Encoding.UTF8.GetByteCount(fileName);
            Buffer.BlockCopy(BitConverter.GetBytes(type), 0, bsInfo, tPos, 4);
            tPos += 4;

            return bsInfo;
        }

        /// <summary>
        /// Writes the file name behind a 2-byte prefix, the 4-byte type, the IsFinised byte and
        /// then the LogMessage batch. A null or empty message collection adds nothing after the
        /// flag, which GetExportMessages sees as the cursor at the buffer's end and turns into null
        /// messages.
        /// </summary>
        public static byte[] GetBytes(MLSExportMessages messages)
        {
            List<byte> list = new List<byte>();
            string fileName = messages.ExportFileName;
            int type = messages.ExportFileType;
            bool finished = messages.IsFinised;

            byte[] lenByte = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(fileName)), 0, lenByte, 0, 2);
            list.AddRange(lenByte);

            byte[] cByte = new byte[Encoding.UTF8.GetByteCount(fileName)];
            Buffer.BlockCopy(Encoding.UTF8.GetBytes(fileName), 0, cByte, 0, Encoding.UTF8.GetByteCount(fileName));
            list.AddRange(cByte);

            byte[] typeByte = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(type), 0, typeByte, 0, 4);
            list.AddRange(typeByte);

            byte[] finishedByte = new byte[1];
            Buffer.BlockCopy(BitConverter.GetBytes(finished), 0, finishedByte, 0, 1);
            list.AddRange(finishedByte);

            // The explicit cast selects the ICollection<LogMessage> overload and throws
            // InvalidCastException if Messages does not implement that interface.
            byte[] msgBytes = GetBytes((ICollection<LogMessage>)messages.Messages);

            list.AddRange(msgBytes);

            return list.ToArray();
        }

        /// <summary>
        /// Reads a filter block, then the file name and 4-byte type, and builds an MLSExportInfo
        /// from them.
        /// </summary>
        public static MLSExportInfo GetexportInfo(byte[] data, ref int nextReadIndex)
        {
            string fileName = string.Empty;
            int type = 0;

            MRCFilterInfo filterInfo = GetMRCFilterInfo(data, ref nextReadIndex);

            int iLen = BitConverter.ToUInt16(data, nextReadIndex);
            nextReadIndex += 2;

            byte[] bytesData = new byte[iLen];
            Buffer.BlockCopy(data, nextReadIndex, bytesData, 0, iLen);
            fileName = Encoding.UTF8.GetString(bytesData);
            nextReadIndex += iLen;

            type = BitConverter.ToInt32(data, nextReadIndex);
            nextReadIndex += 4;

            MLSExportInfo info = new MLSExportInfo(fileName, type, filterInfo);

            return info;
        }

        /// <summary>
        /// Reads the header written by GetBytes(MLSExportMessages) and decodes the trailing batch
        /// with the three-argument GetLogMessagesFromBytes, so names are resolved through
        /// getMGCIDFunc; messages is null when no batch followed.
        /// </summary>
        public static MLSExportMessages GetExportMessages(byte[] data, ref int nextReadIndex, Func<int, MGCID> getMGCIDFunc)
        {
            byte[] bytesData;
            int iLen = BitConverter.ToInt16(data, nextReadIndex);
            nextReadIndex += 2;

            bytesData = new byte[iLen];
            Buffer.BlockCopy(data, nextReadIndex, bytesData, 0, iLen);
            string fileName = Encoding.UTF8.GetString(bytesData);
            nextReadIndex += iLen;

            int type = BitConverter.ToInt32(data, nextReadIndex);
            nextReadIndex += 4;

            bool finished = BitConverter.ToBoolean(data, nextReadIndex);
            nextReadIndex += 1;

            List<LogMessage> messages = GetLogMessagesFromBytes(data, ref nextReadIndex, getMGCIDFunc);

            return new MLSExportMessages(fileName, type, messages, finished);
        }

    }
}
