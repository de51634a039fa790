/*
 * Builds a small SQLite helper database in the folder where HelperDBUtility looks for it. The
 * tests then check that looking up a code returns the text, type, colours and help entry stored
 * there, that an unknown code comes back as an error, and that the message query fails when the
 * file can't be opened. The static constructor writes the database once, before any test runs, so
 * every test reads the same three messages, two colour rows and two help types.
 */
using System.Drawing;
using System.IO;
using Mono.Data.Sqlite;
using Xunit;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary.Tests
{
    public class HelperDatabaseTests
    {
        /// <summary>
        /// Where HelperDBUtility looks for the helper database when no IDASPATH is registered:
        /// the library's folder joined with "\HelperMDB.mdb", as its code writes it.
        /// </summary>
        private static readonly string DatabasePath = Path.GetDirectoryName(typeof(HelperDBUtility).Assembly.Location) + "\\HelperMDB.mdb";

        /// <summary>
        /// Runs once, before the first test touches the class. File.Delete does nothing when the
        /// file is absent, so a leftover database from an earlier run is removed and Open creates a
        /// fresh one.
        /// </summary>
        static HelperDatabaseTests()
        {
            File.Delete(DatabasePath);
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + DatabasePath))
            {
                connection.Open();
                // The rows cover three cases. 1001 has a help type, path and display text. 1002
                // stores the type 'error' and help type 'pdf' in lower case, while the lookup
                // tables hold 'Error' and 'PDF'. 1003 is a Warning with no help entry and no
                // MessageType colour row.
                new SqliteCommand(
                    "CREATE TABLE Messages (MessageCode TEXT, Message TEXT, MessageType TEXT, HelpType TEXT, HelpPath TEXT, HelpDisplay TEXT);" +
                    "CREATE TABLE MessageType (MessageType TEXT, Color TEXT);" +
                    "CREATE TABLE HelpTypes (HelpType TEXT, Editor TEXT, Args TEXT, IconPath TEXT);" +
                    "INSERT INTO Messages VALUES ('1003', 'Pump idle', 'Warning', NULL, NULL, NULL);" +
                    "INSERT INTO Messages VALUES ('1001', 'Pump started', 'Information', 'DOC', 'help/pump.doc', 'Pump help');" +
                    "INSERT INTO Messages VALUES ('1002', 'Pump failed', 'error', 'pdf', NULL, NULL);" +
                    "INSERT INTO MessageType VALUES ('Information', '#0000FF');" +
                    "INSERT INTO MessageType VALUES ('Error', '#FF0000');" +
                    "INSERT INTO HelpTypes VALUES ('DOC', 'winword.exe', '/q', 'doc.ico');" +
                    "INSERT INTO HelpTypes VALUES ('PDF', 'reader.exe', '', 'pdf.ico');",
                    connection).ExecuteNonQuery();
            }
        }

        [Fact]
        public void KnownCodeComesWithItsTextTypeColoursAndHelp()
        {
            // 'Information' should pick up '#0000FF' from MessageType as a blue font on a black
            // background, and the DOC help type should come with its editor, arguments and icon.
            MessageCodeContext context = HelperDBUtility.GetStandardMessageFromHelperDB(1001);

            Assert.Equal(1001, context.MessageCode);
            Assert.Equal("Pump started", context.Message);
            Assert.Equal(MLSMessageTypes.Information, context.MessageType);
            Assert.Equal(Color.Blue.ToArgb(), context.MessageColorSchema.FontColor.ToArgb());
            Assert.Equal(Color.Black, context.MessageColorSchema.BackColor);
            Assert.Equal(new[] { "winword.exe", "/q", "doc.ico" }, new[] { context.HelpType.Editor, context.HelpType.Args, context.HelpType.IconPath });
            Assert.Equal(new[] { "help/pump.doc", "Pump help" }, new[] { context.HelpPath, context.HelpDisplay });

            // Row 1002 holds 'error' and 'pdf', yet Error and HelpTypes.PDF are expected, so these
            // names must match whatever their case. Its NULL HelpPath comes back as an empty
            // string.
            MessageCodeContext failed = HelperDBUtility.GetStandardMessageFromHelperDB(1002);
            Assert.Equal(MLSMessageTypes.Error, failed.MessageType);
            Assert.Equal(HelpTypes.PDF, failed.HelpType.Type);
            Assert.Equal(string.Empty, failed.HelpPath);

            // ExecuteAccessQuery fills the context passed by ref from the formatted
            // standard-message query and reports success as true.
            MessageCodeContext queried = new MessageCodeContext(1002);
            Assert.True(HelperDBUtility.ExecuteAccessQuery(string.Format(HelperDBUtility.QUERYSTANDARDMESSAGESTRING, 1002), 1002, ref queried));
            Assert.Equal(new object[] { HelpTypes.PDF, "reader.exe" }, new object[] { queried.HelpType.Type, queried.HelpType.Editor });

            // A NULL help type leaves HelpType null. A type with no colour row, here Warning,
            // still decodes.
            MessageCodeContext idle = HelperDBUtility.GetStandardMessageFromHelperDB(1003);
            Assert.Equal(new object[] { "Pump idle", MLSMessageTypes.Warning }, new object[] { idle.Message, idle.MessageType });
            Assert.Null(idle.HelpType);
        }

        [Fact]
        public void DatabaseThatCannotBeOpenedFailsTheQuery()
        {
            // With the file moved away the database can't be opened. The finally block moves it
            // back so the other tests in this class still find it.
            File.Move(DatabasePath, DatabasePath + ".away");
            try
            {
                Assert.False(HelperDBUtility.ExecuteAccessQueryMessages());
            }
            finally
            {
                File.Move(DatabasePath + ".away", DatabasePath);
            }
        }

        [Fact]
        public void UnknownCodeComesBackAsAnError()
        {
            // Code 4242 has no row. The context keeps the requested code, is marked as an Error
            // and carries no text.
            MessageCodeContext context = HelperDBUtility.GetStandardMessageFromHelperDB(4242);

            Assert.Equal(4242, context.MessageCode);
            Assert.Equal(MLSMessageTypes.Error, context.MessageType);
            Assert.Null(context.Message);
        }

        [Fact]
        public void ColorCodeIsTheHtmlColourOfAMessageType()
        {
            // Only the two types that have MessageType rows appear as keys, and the test expects
            // them in this order. Success has no row, so its colour code is an empty string.
            Assert.Equal(new[] { MLSMessageTypes.Information, MLSMessageTypes.Error }, HelperDBUtility.GetCodeSchemaContext().Keys);
            Assert.Equal(Color.Red.ToArgb(), ColorTranslator.FromHtml(HelperDBUtility.GetColorCode(MLSMessageTypes.Error)).ToArgb());
            Assert.Equal(string.Empty, HelperDBUtility.GetColorCode(MLSMessageTypes.Success));
        }
    }
}
