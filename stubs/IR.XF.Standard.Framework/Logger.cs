// Stands for IR.XF.Standard.Framework's logging: ILogManager hands out loggers named after the
// calling file; FileLogManager's loggers append timestamped lines to one log file.
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace IR.XF.Standard.Framework.Interfaces.Logger
{
    public interface ILogger
    {
        void Info(string message);
        void Debug(string message);
        void Trace(string message);
        void Error(string message);
    }

    public interface ILogManager
    {
        ILogger GetLog([CallerFilePath] string callerFilePath = "");
    }
}

namespace IR.XF.Standard.Framework.Services.Logger
{
    using IR.XF.Standard.Framework.Interfaces.Logger;

    public class FileLogManager : ILogManager
    {
        private readonly string _filePath;
        private readonly object _lock = new object();

        /// <param name="filePath">Log file; its folder is created when missing.</param>
        public FileLogManager(string filePath)
        {
            _filePath = filePath;
            var folder = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
        }

        /// <summary>The logger's name is the caller's file name (Windows or Unix path).</summary>
        public ILogger GetLog([CallerFilePath] string callerFilePath = "")
        {
            var name = Path.GetFileNameWithoutExtension((callerFilePath ?? string.Empty).Replace('\\', '/').Split('/')[^1]);
            return new FileLogger(this, name);
        }

        internal void Write(string level, string name, string message)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {name}: {message}{Environment.NewLine}";
            lock (_lock)
                File.AppendAllText(_filePath, line);
        }

        private class FileLogger : ILogger
        {
            private readonly FileLogManager _manager;
            private readonly string _name;

            public FileLogger(FileLogManager manager, string name)
            {
                _manager = manager;
                _name = name;
            }

            public void Info(string message) => _manager.Write("INFO", _name, message);
            public void Debug(string message) => _manager.Write("DEBUG", _name, message);
            public void Trace(string message) => _manager.Write("TRACE", _name, message);
            public void Error(string message) => _manager.Write("ERROR", _name, message);
        }
    }
}
