/*
 * STAND-IN for the Windows build of srec_cat that the post-build step starts: Debian's srecord does
 * the work. The arguments are handed on to "srec_cat" unchanged, and its output and exit code are
 * passed back.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace BuildTools
{
    internal static class SrecCat
    {
        internal static int Run(string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("srec_cat", string.Join(" ", args.Select(x => x.Contains(" ") ? "\"" + x + "\"" : x)))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process srecCat = Process.Start(start))
            {
                var error = srecCat.StandardError.ReadToEndAsync();
                Console.Write(srecCat.StandardOutput.ReadToEnd());
                srecCat.WaitForExit();
                Console.Error.Write(error.Result);
                return srecCat.ExitCode;
            }
        }
    }
}
