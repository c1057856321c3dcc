/*
 * Writes an ear side as a single number through the base Writer, and writes 1 when no side is
 * given.
 */
using System.Text;

namespace SELDAVEX.Common.DatabaseInterface.ZenmeTo
{
    class EarSideWriter : Writer
    {
        private readonly int earSide;

        public EarSideWriter(int? earSide, string filePath) : base(filePath)
        {
            this.earSide = earSide ?? 1;
        }
        public override void Write()
        {
            StringBuilder fileContent = new StringBuilder(earSide.ToString());
            WriteData(fileContent);
        }
    }
}
