using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using brimeLio.Utilities;
using brimeLio.Utilities.Protocol;
using brimelio.FiscalPOS.Driver.Common;
using brimelio.FiscalPOS.Model;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Request;

namespace brimelio.FiscalPOS.Driver
{
    /// <summary>
    /// The running service: its fiscal module, the WCF host serving it, the config file watcher
    /// and the log.
    /// </summary>
    public class Core
    {
        public const string ServiceName = "brimelio.FiscalPOS.Service";

        public static Core Instance { get; } = new Core();

        private readonly Audit _audit = new Audit(ApplicationPath(), ServiceName);
        private readonly ConcurrentQueue<Func<string>> _verbose = new ConcurrentQueue<Func<string>>();
        private readonly object _locker = new object();
        private FileSystemWatcher _configWatcher;
        private Timer _configReload;
        private SelfHostWCF _host;

        public CR.FiscalModule FiscalModule { get; private set; }

        public bool QueueEnabled { get; set; }

        public static string ApplicationPath()
        {
            return Path.GetDirectoryName(typeof(Core).Assembly.Location);
        }

        public static string QueueFolder()
        {
            return Path.Combine(ApplicationPath(), Definition.QueueFolder);
        }

        /// <summary>
        /// Loads the config, the fiscal module for its register type and its device (an offline
        /// device is only logged: every command reconnects), then serves IDriver over WCF.
        /// </summary>
        public void Start()
        {
            lock (_locker)
            {
                // Under Mono the socket callbacks that carry the device's reply run on the same
                // worker pool as the WCF calls waiting for it; with the default minimum of one
                // worker per core they wait out the reply timeout.
                ThreadPool.SetMinThreads(16, 16);
                QueueEnabled = true;
                Directory.CreateDirectory(QueueFolder());

                string configFileName = Path.Combine(ApplicationPath(), Definition.CashRegisterServiceConfigFileName);
                var config = new Config(configFileName);
                config.Load();

                CR.FiscalModule fiscalModule = null;
                switch (config.CRType)
                {
                    case DataType.CRType.Datecs:
                        fiscalModule = new CR.Datecs.FiscalModule();
                        break;
                }
                fiscalModule.Config = config;
                FiscalModuleLoad(fiscalModule);
                FiscalModule = fiscalModule;

                _configReload = new Timer(state => ConfigReload());
                _configWatcher = new FileSystemWatcher(ApplicationPath(), Definition.CashRegisterServiceConfigFileName);
                _configWatcher.Changed += (sender, e) => _configReload.Change(500, Timeout.Infinite);
                _configWatcher.Created += (sender, e) => _configReload.Change(500, Timeout.Infinite);
                _configWatcher.Renamed += (sender, e) => _configReload.Change(500, Timeout.Infinite);
                ConfigWatchEnabled(true);

                _host = new SelfHostWCF(
                    SelfHostWCF.UrlAddressBuilder("localhost", config.WCFPort, Definition.CashRegisterServiceRelativeURL),
                    typeof(WCFGateway), typeof(IDriver)) { Audit = _audit };
                _host.Connect();
                ToLog(AuditMode.Information, "Service started, WCF port {0}", config.WCFPort);
            }
        }

        public void Stop()
        {
            lock (_locker)
            {
                ConfigWatchEnabled(false);
                if (_configWatcher != null)
                {
                    _configWatcher.Dispose();
                    _configWatcher = null;
                }
                if (_configReload != null)
                {
                    _configReload.Dispose();
                    _configReload = null;
                }
                if (FiscalModule != null)
                {
                    FiscalModule.OnUnload();
                    FiscalModule.Dispose();
                    FiscalModule = null;
                }
                if (_host != null)
                {
                    _host.Disconnect();
                    _host = null;
                }
                ToLog(AuditMode.Information, "Service stopped");
            }
        }

        private void FiscalModuleLoad(CR.FiscalModule fiscalModule)
        {
            try
            {
                fiscalModule.OnLoad();
            }
            catch (Exception ex)
            {
                ToLog(AuditMode.Error, "Fiscal device load: {0}", ex.Message);
            }
        }

        /// <summary>
        /// A changed config file is read into the running module, and the device link is
        /// reopened with it.
        /// </summary>
        private void ConfigReload()
        {
            lock (_locker)
            {
                if (FiscalModule == null)
                {
                    return;
                }
                ToLog(AuditMode.Information, "Config file changed, reloading");
                FiscalModule.Config.Load();
                FiscalModule.OnUnload();
                FiscalModuleLoad(FiscalModule);
            }
        }

        public void ConfigWatchEnabled(bool enabled)
        {
            if (_configWatcher != null)
            {
                _configWatcher.EnableRaisingEvents = enabled;
            }
        }

        /// <summary>
        /// Written when the config's audit modes hold this mode; the text is a format string only
        /// when arguments are given.
        /// </summary>
        public void ToLog(AuditMode mode, string format, params object[] args)
        {
            if (!Config.AuditMode.Contains(mode))
            {
                return;
            }
            _audit.ToLog(mode.ToString() + "\t" + ((args != null && args.Length > 0) ? string.Format(format, args) : format));
        }

        public void ToLog(AuditMode mode, Exception ex)
        {
            ToLog(mode, "{0}", ex.ToString());
        }

        /// <summary>
        /// Written at once in Verbose mode; otherwise kept for the running command, whose lines
        /// VerboseDump writes out when its response has errors.
        /// </summary>
        public void ToLogVerbose(Func<string> text)
        {
            if (Config.AuditMode.Contains(AuditMode.Verbose))
            {
                ToLog(AuditMode.Verbose, text());
                return;
            }
            _verbose.Enqueue(text);
        }

        public void VerboseClean()
        {
            Func<string> text;
            while (_verbose.TryDequeue(out text))
            {
            }
        }

        public void VerboseDump()
        {
            Func<string> text;
            while (_verbose.TryDequeue(out text))
            {
                ToLog(AuditMode.Error, text());
            }
        }
    }
}
