/*
 * Holds one error record as public string fields that start empty rather than null. The only
 * constructor is parameterless, so callers fill the fields after construction.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using AlbeTro.WelvaFen;

namespace AlbeTro.WelvaFen
{
	public class CsvError
    {
        public string Id = string.Empty;
        public string Level = string.Empty;
        public string ErrorType = string.Empty;
        public string FileType = string.Empty;
        public string LineNumber = string.Empty;
        public string Description = string.Empty;

        public CsvError()
        {
        }
    }
}
