using System.Linq;
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    /// <summary>
    /// Session writer class for writing binary data of selected session for external applications
    /// </summary>
    internal class SessionWriter : Writer
    {
        private readonly ISession session;

        /// <summary>
        /// Session writer class for writing binary data of selected session for external applications
        /// </summary>
        /// <param name="session">Instance of current selected session</param>
        /// <param name="filePath">The path where the file will be created</param>
        public SessionWriter(ISession session, string filePath) : base(filePath)
        {
            this.session = session;
        }

        /// <inheritdoc />
        public override void Write()
        {
            // A null session or empty test data writes no file at all.
            if (session == null) return;
            var data = new byte[0];
            // The tests' data in order, as SessionsWriter writes them.
            data = session.Tests.Aggregate(data, (current, test) => current.AppendArray(test.Data));
            if (data.Length == 0) return;
            WriteData(data);
        }
    }
}
