/*
 * Declares one call that takes a stream and a file name to print.
 */
using System.IO;

namespace beldeLin.Controls.Services
{
    public interface IPrintService
    {
        void Print(Stream inputStream, string fileName);
	}
}
