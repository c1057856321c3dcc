/*
 * Writes the given application name as the whole file content through the base WriteData, passing
 * false as its second argument.
 */
using System.Text;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    internal class ApplicationNameWriter : Writer
    {
        private readonly string appName;

        public ApplicationNameWriter(string appName, string filePath)
            : base(filePath)
        {
            this.appName = appName;
        }

        public override void Write()
        {
            var data = new StringBuilder(appName);
            WriteData(data, false);
        }
    }
}
