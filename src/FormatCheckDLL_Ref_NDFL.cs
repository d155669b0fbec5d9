/*
 * Routes file checks by file-name prefix: names starting with PFR, ДОХОД_2НДФЛ or NO_NDFL2 go to
 * external console checker programs, and all others go to the inherited _CheckFile. Each console
 * run gets a fresh protocol path and runs with the input and protocol paths as arguments. Its exit
 * code is then turned into a FormatCheck3_CheckResult. Trace writes progress to the Windows event
 * log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace MetaEditor.Test
{


    public partial class FormatCheckDLL_Ref_NDFL : FormatCheckDLL_Ref
    {
        private EventLog _eventLog = null;
        /// <summary>
        /// The ndfl and pfr folders hold each console checker's executable and act as its working
        /// directory; the protocol folders receive the GUID-named protocols.
        /// </summary>
        protected String _ndflDir;
        protected String _ndflProtocolDir;
        protected String _pfrDir;
        protected String _pfrProtocolDir;

        public FormatCheckDLL_Ref_NDFL(String DllDirectory, String NdflDir, String NdflProtocolDir, String PfrDir, String PfrProtocolDir)
            : base(DllDirectory)
        {
            _ndflDir = NdflDir;
            _ndflProtocolDir = NdflProtocolDir;
            _pfrDir = PfrDir;
            _pfrProtocolDir = PfrProtocolDir;
        }

        public string GetFullFileName(string lpcszFileName)
        {
            string filename;
            // Names with a UNC prefix pass through unchanged; other names are joined to the
            // application base directory, and a drive-rooted name still survives because
            // Path.Combine returns its second argument when that argument is rooted.
            if ((lpcszFileName.Substring(0, 2) != @"\\") && (lpcszFileName.Substring(1, 2) != @":"))
            {
                // имя файла передано в относительном формате от папки web - сервиса
                filename = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, lpcszFileName);
            }
            else
            {
                // пришло полное имя файла
                filename = lpcszFileName;
            }
            return filename;
        }

        public void Trace(string s)
        {
            // Caps each event log entry at the first 5000 characters; longer text is cut, not
            // split.
            if (s.Length > 5000)
            {
                EventLog.WriteEntry("MK", s.Substring(0, 5000), EventLogEntryType.Information);
            }
            else
            {
                EventLog.WriteEntry("MK", s, EventLogEntryType.Information);
            }
        }

        public override unsafe FormatCheck3_CheckResult CheckFile(String lpcszFileName, [MarshalAs(UnmanagedType.U1)] bool bViewOnly)
        {
            string filename = Path.GetFileName(lpcszFileName);
            Trace(String.Format("start CheckFile {0}", filename));
            FormatCheck3_CheckResult Result;
            // Matching is ordinal on the bare file name, so it is case-sensitive and ignores the
            // folder; for example, pfr_1.xml falls through to the native check.
            if (filename.StartsWith("PFR", StringComparison.Ordinal))
            {
                Result = CheckPFR(lpcszFileName, filename);
            }
            else if (filename.StartsWith("ДОХОД_2НДФЛ", StringComparison.Ordinal) ||
                     filename.StartsWith("NO_NDFL2", StringComparison.Ordinal))
            {
                Result = CheckNDFL(lpcszFileName, filename);
            }
            else
            {
                // Only this branch traces protocol contents, read in code page 1251; File.Exists
                // is false for a null or missing path, so nothing is read then.
                Result = _CheckFile(lpcszFileName, bViewOnly);
                Trace(String.Format("end CheckFile {0}: return \"{1}\" (empty string means success)", filename, Result.ErrorDescription));
                bool protocolExists = File.Exists(Result.Protocol);
                Trace(String.Format("return protocol filename: {0}; file exists: \"{1}\"", Result.Protocol, protocolExists));
                if (protocolExists)
                {
                    Trace(String.Format("Protocol: {0}; content: \"{1}\"", Result.Protocol, File.ReadAllText(Result.Protocol, Encoding.GetEncoding(1251))));
                }
            }
            return Result;
        }


        public unsafe FormatCheck3_CheckResult CheckNDFL(String lpcszFileName, string filename)
        {
            FormatCheck3_CheckResult result;
            // A new GUID per call gives each run its own protocol file, such as
            // protocol2ndfl_<guid>.txt in the NDFL protocol folder.
            Guid protocolGuid = Guid.NewGuid();
            string resultProtocolFullFileName = Path.Combine(_ndflProtocolDir, "protocol2ndfl_" + protocolGuid + ".txt");
            result = CallConsoleChecker(lpcszFileName, filename, "consolecheck2ndfl.exe", _ndflDir, resultProtocolFullFileName);
            return result;
        }

        public unsafe FormatCheck3_CheckResult CheckPFR(String lpcszFileName, string filename)
        {
            FormatCheck3_CheckResult result;
            // Same scheme with the protocol_pfr_ prefix and the PFR folders.
            Guid protocolGuid = Guid.NewGuid();
            string resultProtocolFullFileName = Path.Combine(_pfrProtocolDir, "protocol_pfr_" + protocolGuid + ".txt");
            result = CallConsoleChecker(lpcszFileName, filename, "consoleCheckXml.exe", _pfrDir, resultProtocolFullFileName);
            return result;
        }

        public unsafe FormatCheck3_CheckResult CallConsoleChecker(String lpcszFileName, string filename, string consoleExeName, string consoleWorkDir, string resultProtocolFullFileName)
        {
            Process consoleChecker = new Process();

            List<string> Forms = null;

            consoleChecker.StartInfo.FileName = Path.Combine(consoleWorkDir, consoleExeName);
            consoleChecker.StartInfo.WorkingDirectory = consoleWorkDir;
            // Both paths are quoted so that spaces survive; the input name is first resolved
            // through GetFullFileName.
            consoleChecker.StartInfo.Arguments = "\"" + GetFullFileName(lpcszFileName) + "\" \"" + resultProtocolFullFileName + "\"";

            // The parameterless constructor leaves fields at their defaults, so Visual stays null
            // in every result built here.
            FormatCheck3_CheckResult Result = new FormatCheck3_CheckResult();

            Trace("console2ndfl->Start()");

            consoleChecker.Start();
            // Blocks with no timeout until the checker exits; its exit code carries the whole
            // verdict.
            consoleChecker.WaitForExit();

            Trace("console2ndfl process ended");

            // Codes above 1000 encode a warning count: 1003 means 3 warnings, reported as success
            // with Error 0 and four form lines that give the count as both warnings and
            // non-critical errors.
            if (consoleChecker.ExitCode > 1000)
            {
                var cntWarnings = consoleChecker.ExitCode - 1000;

                Result.ErrorDescription = String.Format("Выявлено предупреждений: {0} шт. См. протокол.", cntWarnings);
                Result.Error = 0;
                Result.IsSuccess = true;
                Forms = new List<string>();
                Forms.Add(string.Format("!EXPORT@Количество предупреждений!{0}", cntWarnings));
                Forms.Add(string.Format("|Н|Количество предупреждений|{0}", cntWarnings));
                Forms.Add(string.Format("!EXPORT@Количество некритичных ошибок!{0}", cntWarnings));
                Forms.Add(string.Format("|Н|Количество некритичных ошибок|{0}", cntWarnings));
                Result.Forms = Forms.ToArray();
            }
            else
            {
                Result.Forms = new string[] { };
                // Here 0 is success, -1 and -2 map to Error 8, and any other code, including
                // exactly 1000 or other negatives, is read as an error count with Error 0.
                switch (consoleChecker.ExitCode)
                {
                    case 0:
                        Result.ErrorDescription = "";
                        Result.Error = 0;
                        break;
                    case -1:
                        Result.ErrorDescription = "Ошибка запуска проверки 2НДФЛ";
                        Result.Error = 8;
                        break;
                    case -2:
                        Result.ErrorDescription = "Ошибка формирования протокола 2НДФЛ";
                        Result.Error = 8;
                        break;
                    default:
                        Result.ErrorDescription = String.Format("Выявлено ошибок: {0} шт. См. протокол.", consoleChecker.ExitCode);
                        Result.Error = 0;
                        break;
                }
                // Only code 0 leaves the description empty, so every other code in this branch
                // gives IsSuccess false even when Error is 0.
                Result.IsSuccess = Result.ErrorDescription == "";
            }
            consoleChecker.Dispose();

            Trace(Result.ErrorDescription);

            // Protocol is set to the generated path whether or not the checker wrote that file.
            Result.Protocol = resultProtocolFullFileName;
            Result.Destination = "";
            Result.ReportBase = "";

            return Result;
        }
    }
}
