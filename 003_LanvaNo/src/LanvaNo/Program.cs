/*
 * Runs one archiving pass as a console program. It reads settings from an ini file, configures
 * log4net and moves its file appenders into a per-account folder, and sets the UI culture from the
 * registry or app settings. It then has MailProcessor archive all mail and, when enabled, sends a
 * status notification filtered by app-setting flags. Settings are read before logging exists, so
 * their errors go to the console and Errors.txt, and the account name from those settings names
 * the log folder. A native console control handler sets the public stop flag on any console
 * control event.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Configuration;
using System.Globalization;
using LanvaNo;
using LanvaNo.Settings;
using System.Threading;
using log4net;
using System.Reflection;
using System.IO;
using Microsoft.Win32;

namespace LanvaNo
{
  internal class Program
    {
        /// <summary>
        /// Set to true by OnConsolEvent and not cleared in this class; being public and static, it
        /// is visible to other classes.
        /// </summary>
        public static bool stopExecutionFlag = false;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // A delegate type to be used as the handler routine 
        // for SetConsoleCtrlHandler.
        private delegate bool ControlEventHandler(ConsoleEvent consoleEvent);
        /// <summary>
        /// Holding the delegate in a static field keeps it reachable, so the garbage collector
        /// cannot free it while native code still holds the callback.
        /// </summary>
        private static ControlEventHandler handler;

        // An enumerated type for the control messages
        // sent to the handler routine.
        private enum ConsoleEvent
        {
            /// <summary>
            /// These are the codes Windows passes to the handler; 3 and 4 have no member here, so
            /// ToString on them yields the bare number.
            /// </summary>
            CTRL_C_EVENT = 0,
            CTRL_BREAK_EVENT = 1,
            CTRL_CLOSE_EVENT = 2,
            CTRL_LOGOFF_EVENT = 5,
            CTRL_SHUTDOWN_EVENT = 6
        }

        [DllImport("kernel32.dll")]
        static extern bool SetConsoleCtrlHandler(ControlEventHandler e, bool add);

        private static void Main(string[] args)
        {
            try
            {
                // Set the event handlerset it is import method for stable workof asyhrion execution
                handler = new ControlEventHandler(OnConsolEvent);
                SetConsoleCtrlHandler(handler, true);
              

                SettingsManager manager = new SettingsManager();
                string fileName = GetIniFileName(args);
                // On failure the method returns without logging, because log4net is not configured
                // until InitLogging below; ReadAppConfig has already reported the error itself.
                if (!ReadAppConfig(fileName, ref manager))
                    return;
                // The lower-cased account name becomes the subfolder under Logs, for example "Box"
                // gives Logs\box.
                InitLogging(manager.MailBoxSettings.AccountName.ToLower());

                // Set current Culture or UICulture - only for international setups
                SetupLanguage();
              

                log.Info(Resource.Program_ProgramStartMsg);

                // The using block disposes the processor even when archiving throws into the
                // catches below.
                using (MailProcessor processor = new MailProcessor())
                {
                    ImportStatusReport report = processor.ArchiveAllMail(manager);
                    
                    if (manager.ApplicationSettings.UseStatusNotification)
                    {
                        report.Notificator = new SmtpNotificator(manager.SmtpSettings, manager.VaultSettings.VaultName);
                        // The filter decides which statuses the notification covers; it is built
                        // only when notification is enabled.
                        ImportStatus notificationFilters = GetNotificationFilterFlags();
                        report.Notify(notificationFilters);
                    }

                    log.InfoFormat("{0}:{1}{2}", Resource.Program_Summary, Environment.NewLine, report.ToString());
                }

                log.Info(Resource.Program_ProgramCompleteMsg);
            }
            catch (ConfigurationException cfgEx)
            {
                // configuration errors cause termination without processing emails
                log.Error(Resource.Program_ProgramTerminateMsg, cfgEx);
            }
            catch (VaultException vaultEx)
            {
                // VAULT connection error cause termination processing
                log.Error(Resource.Program_ProgramTerminateMsg, vaultEx);
            }
            catch (MailBoxException mblEx)
            {
                // mailbox connection error cause termination processing
                log.Error(Resource.Program_ProgramTerminateMsg, mblEx);
            }
            catch (CheckLicenseException licEx)
            {
                // show license message
                log.Error(licEx.Message);
                // Unlike the connection errors above, license and prerequisite failures log only
                // the exception message, with no stack, and the termination notice goes out at
                // info level.
                log.Info(Resource.Program_ProgramTerminateMsg);
            }
            catch (PrerequisitesException precreqEx)
            {
                // Ещё не готовы к самостоятельной работе
                log.Error(precreqEx.Message);
                log.Info(Resource.Program_ProgramTerminateMsg);
            }
            catch (Exception ex)
            {
                // prevent execution from terinminate on any exception
                log.Error(Resource.Program_UnexpectedError + ex.Message, ex);
            }
        }

        /// <summary>
        /// Reads a boolean app setting and sets or clears one bit of the filter. A missing setting
        /// or a value TryParse rejects, such as "yes", leaves the filter unchanged.
        /// </summary>
        private static void SetResetSingleNotificationFilterFlag(string settingName, ref ImportStatus filter, ImportStatus flag)
        {
          object cfgVal = ConfigurationManager.AppSettings[settingName];

          bool enableFilter = false;
          if (cfgVal != null && cfgVal is string && Boolean.TryParse((string)cfgVal, out enableFilter))
          {
            if (enableFilter)
              filter |= flag;
            else
              filter &= ~flag;
          }
        }

        private static ImportStatus GetNotificationFilterFlags()
        {
          // Defaults notify about failed and skipped imports. With NotifyAboutSucceeded=true and
          // NotifyAboutSkipped=false the result is Failed|Succeeded.
          ImportStatus result = ImportStatus.Failed | ImportStatus.Skipped;
          SetResetSingleNotificationFilterFlag("NotifyAboutSucceeded", ref result, ImportStatus.Succeeded);
          SetResetSingleNotificationFilterFlag("NotifyAboutSkipped",   ref result, ImportStatus.Skipped);
          SetResetSingleNotificationFilterFlag("NotifyAboutFailed",    ref result, ImportStatus.Failed);
          return result;
        }

        /// <summary>
        /// Picks a UI culture from a three-letter registry code, which the UICulture app setting
        /// can override. If any registry key or value on the way is missing, the method returns
        /// early and the app setting is never consulted.
        /// </summary>
        private static void SetupLanguage()
        {
            //устанавливаем культуру выводимых на экран сообщений согласно текущей локали
            RegistryKey preKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software").OpenSubKey(@"Teldavio");
            if(preKey == null)
            {
              log.Warn(Resource.Program_ICnotInstalledWarn);
              return;
            }

            string curProduct = (string)preKey.GetValue(@"Active Product");
            if (curProduct == null)
            {
              log.Warn(Resource.Program_ICnotInstalledWarn);
              return;
            }
            RegistryKey regKey = preKey.OpenSubKey(curProduct)?.OpenSubKey("CurrentVersion");
            if (regKey == null)
            {
              log.Warn(Resource.Program_ICnotInstalledWarn);
              return;
            }
            
            string regSetting = (string)regKey.GetValue("Language");
            if (regSetting != null)
            {
              // Maps the code to a culture name, for example "GER" becomes "de"; an unknown code
              // becomes null, which keeps the current culture.
              switch (regSetting.ToUpper())
              {
                case "RUS":
                  regSetting = "ru";
                  break;
                case "FRE":
                  regSetting = "fr";
                  break;
                case "GER":
                  regSetting = "de";
                  break;
                case "ITA":
                  regSetting = "it";
                  break;
                case "BRA":
                  regSetting = "pt-BR";
                  break;
                case "FIN":
                  regSetting = "fi-FI";
                  break;
                case "ENG":
                  regSetting = "en-US";
                  break;
                case "ESP":
                  regSetting = "es";
                  break;
                case "KOR":
                  regSetting = "ko-KR";    
                  break;
                case "JAP":
                  regSetting = "ja";
                  break;
                  default:
                  regSetting = null;
                  break;
              }
            }

            object cfgSetting = ConfigurationManager.AppSettings["UICulture"];

            if (cfgSetting is string)
            {
              // "Windows" discards the registry choice and keeps the thread's culture, "Meridian"
              // keeps the registry mapping, and any other value is used directly as a culture
              // name.
              if (String.Compare(cfgSetting as string, "Windows", true) == 0)
                regSetting = null;
              else if (String.Compare(cfgSetting as string, "Meridian", true) == 0)
                ; // no actions
              else
                regSetting = cfgSetting as string;
            }

            if (regSetting != null)
            {
              log.DebugFormat(Resource.Program_SetUICultureMsg, regSetting);
              // Only the UI culture changes; CurrentCulture, which governs formatting, is left as
              // it was. An invalid name makes the CultureInfo constructor throw, which Main's
              // general catch logs as an unexpected error.
              Thread.CurrentThread.CurrentUICulture = new CultureInfo(regSetting);
              log.DebugFormat(Resource.Program_UseCulture, Thread.CurrentThread.CurrentCulture);
            }
            else
            {
              log.DebugFormat(Resource.Program_UseCulture, Thread.CurrentThread.CurrentUICulture.Name);
              log.DebugFormat(Resource.Program_UseCulture, Thread.CurrentThread.CurrentCulture);
            }
        }

        private static void InitLogging(string rootFolder)
        {
            // The configuration must be loaded first, because SetLogFiles rewrites the file paths
            // of the appenders that it creates.
            ReadLogConfig();
            SetLogFiles(rootFolder);
        }

        /// <summary>
        /// The first argument wins and any others are ignored. With no arguments, the IniFileName
        /// app setting is used, and without it an empty string is passed on. Relative paths resolve
        /// against the current directory.
        /// </summary>
        private static string GetIniFileName(string[] args)
        {
            string fileName = "";
            if (args.Length == 0)
            {
                object val = ConfigurationManager.AppSettings["IniFileName"];
                if (val != null)
                {
                    fileName = Path.GetFullPath(val.ToString());
                }
            }
            else
            {
                fileName = Path.GetFullPath(args[0]);
            }
            return fileName;
        }

        /// <summary>
        /// Returns true only when InitializeFromFile does not throw. Errors are written to the
        /// console and appended to Errors.txt, because logging is not set up yet.
        /// </summary>
        private static bool ReadAppConfig(string fileName, ref SettingsManager manager)
        {
            bool result = false;
            string actionResult = null;
            try
            {
                manager.InitializeFromFile(fileName);
                result = true;
            }
            catch (LanvaNoSettingsException e)
            {
                actionResult = string.Format("{0} {1}", Resource.Program_ReadConfigError1, e.Message);
            }
            catch (Exception e)
            {
                actionResult = string.Format("{0} {1}", Resource.Program_ReadConfigError2, e.Message);
            }
            finally
            {
              // write to console - file if something went wrong
              if (actionResult != null)
              {
                // Every failure while writing the error file is swallowed, so the method still
                // returns false instead of throwing.
                try
                {
                  string fName = "Errors.txt";
                  string path = Util.GetAppPath();
                  // Errors.txt goes to the application folder, or to the default directory when
                  // that folder is not writable.
                  if (!Util.IsWriteAllowed(path))
                  {
                    path = Util.GetDefaultDirectory();
                  }
                  fName = Path.Combine(path, fName);

                  Console.WriteLine(string.Format("{0}{1}", actionResult, Environment.NewLine));
                  File.AppendAllText(fName, string.Format("{0}{1}", actionResult, Environment.NewLine), Encoding.UTF8);
                }
                catch
                {
                  // avoid to throw if file not exist or in wrong context
                }
              }
            }
            return result;
        }

        /// <summary>
        /// Each FileAppender keeps its file name but moves to &lt;base&gt;\Logs\&lt;account&gt;.
        /// Base is the application folder, or the default directory if it is not writable. For
        /// example, app.log for account box becomes &lt;base&gt;\Logs\box\app.log.
        /// </summary>
        private static void SetLogFiles(string logFolder)
        {
            bool mainFolderWriteAllowed = true;
            string path = Util.GetAppPath();
            if (!Util.IsWriteAllowed(path))
            {
                path = Util.GetDefaultDirectory();
                mainFolderWriteAllowed = false;
            }

            path = Path.Combine(path, "Logs");
            logFolder = Path.Combine(path, logFolder);

            foreach (log4net.Appender.IAppender a in log4net.LogManager.GetRepository().GetAppenders())
            {
                if(a is log4net.Appender.FileAppender)
                {
                    log4net.Appender.FileAppender fa = (log4net.Appender.FileAppender)a;
                    // oldPath holds only the file name, so the existence check and the delete
                    // below act on that name in the current working directory.
                    string oldPath = Path.GetFileName(fa.File);
                    fa.File = Path.Combine(logFolder, Path.GetFileName(fa.File));
                    // ActivateOptions makes the appender reopen at the new path.
                    fa.ActivateOptions();
                    if (File.Exists(oldPath))
                    {
                        try
                        {
                            File.Delete(oldPath);
                        }
                        catch
                        {
                            //avoid all errors already handeled during log initializing
                        }
                    }
                }
            }

            // Logged after the redirect, so the message lands in the new log files; path by now
            // includes the Logs folder.
            if (!mainFolderWriteAllowed)
            {
                log.InfoFormat(Resource.Program_FolderIsROMsg, path);
            }
        }

        /// <summary>
        /// Searches for the log configuration in three places in order: the LogConfigFileName
        /// setting under the current directory, then under the executable's folder, then the
        /// embedded StandardLogConfig.xml resource. With no setting, both file checks test an empty
        /// name and fail, so the embedded resource is used.
        /// </summary>
        private static void ReadLogConfig()
        {
            string fileName = "";
            object val = ConfigurationManager.AppSettings["LogConfigFileName"];
            if (val != null)
            {
                fileName = Path.Combine(Environment.CurrentDirectory, val.ToString());
            }

            if (File.Exists(fileName))
            {
                log4net.Config.XmlConfigurator.Configure(new FileInfo(fileName));
            }
            else
            {
                // trying to load file from exe folder
                fileName = val == null ? "" : Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), val.ToString());
                if (File.Exists(fileName))
                {
                    log4net.Config.XmlConfigurator.Configure(new FileInfo(fileName));
                }
                else
                {
                    log4net.Config.XmlConfigurator.Configure(Assembly.GetExecutingAssembly().GetManifestResourceStream("StandardLogConfig.xml"));
                }
            }
        }


        #region Events

        /// <summary>
        /// Runs on a thread the system creates for the event. The 2-second pause holds that thread
        /// before returning, and returning true marks the event as handled, so the default handler,
        /// which ends the process on Ctrl+C, is not called.
        /// </summary>
        static bool OnConsolEvent(ConsoleEvent consoleEvent)
        {
            stopExecutionFlag = true;
            
            log.InfoFormat(Resource.Program_OnConsolEventMsg, consoleEvent.ToString());
            System.Threading.Thread.Sleep(2000);

            return true;
        }

        #endregion //Events

    }
}
