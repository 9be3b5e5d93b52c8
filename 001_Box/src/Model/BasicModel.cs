/*
 * Supplies a WPF ICommand that runs a stored delegate, optionally gated by a parameterless
 * predicate, and data-contract types for server endpoints. ServerAddress holds a server kind, host
 * and port, and fills in a per-kind default port when built from a kind. ServerItems wraps a list
 * of them under the "servers" member, and ConfigSettingModel builds and parses ServerItems when it
 * records and reads a server change request.
 */
using Newtonsoft.Json;
using GartaNo.Projects.Member;
using System;
using System.Windows;
using System.Windows.Input;
using GartaNo.Util;

namespace Box.Model
{
    /// <summary>
    /// Window 기능 강제
    /// </summary>
    public class CommandBase : ICommand
    {
        /// <summary>
        /// Optional; when null, CanExecute reports true on every call.
        /// </summary>
        private readonly Func<bool> canExecute;
        private readonly Action<object> execute;

        public CommandBase(Action<object> execute)
            : this(execute, null)
        {
        }

        public CommandBase(Action<object> execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// The command parameter is not passed to the predicate, so availability cannot depend on
        /// it.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute();
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }

    [System.Runtime.Serialization.DataContract]
    public class ServerAddress : ModelBase
    {
        public enum ServerType
        {
            None,
            ControlWeb,
            GrpServer,
            Push,
            SSO,
            SSO_Web
        }

        /// <summary>
        /// The setter is private, so callers choose the kind only through the
        /// ServerAddress(ServerType) constructor.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "type", Order = 0)]
        public ServerType Type { get; private set; }
        [System.Runtime.Serialization.DataMember(Name = "address", Order = 1)]
        public string IP { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "port", Order = 2)]
        public int Port { get; set; }

        public ServerAddress()
        {
            Type = ServerType.None;
            IP = string.Empty;
            Port = 0;
        }

        public ServerAddress(ServerType type)
            : this()
        {
            Type = type;
            // Each named kind gets its default port, while None has no case and keeps the 0 set by
            // the parameterless constructor. Example: new ServerAddress(ServerType.SSO) gives an
            // empty IP and Port 10099.
            switch (Type)
            {
                case ServerType.ControlWeb:
                    Port = 80;
                    break;

                case ServerType.GrpServer:
                    Port = 10080;
                    break;

                case ServerType.Push:
                    Port = 80;
                    break;

                case ServerType.SSO:
                    Port = 10099;
                    break;
                case ServerType.SSO_Web:
                    Port = 18810;
                    break;
            }
        }
    }

    [System.Runtime.Serialization.DataContract]
    public class ServerItems
    {
        [System.Runtime.Serialization.DataMember(Name = "servers", Order = 0)]
        public System.Collections.Generic.List<ServerAddress> Servers { get; set; }
    }
}
