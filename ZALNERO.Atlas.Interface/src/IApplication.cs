/*
 * Contract for a hosted application: descriptive properties, state flags and commands. Action
 * delivers an ApplicationAction, with or without string arguments. Send passes raw string
 * arguments. The three events report invoked actions, property changes and messages back to
 * subscribers.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;

namespace ZALNERO.Atlas.Interface
{
    public interface IApplication
    {
        /// <summary>
        /// The payload carries the action and its argument array, matching the Action(action,
        /// arguments) overload.
        /// </summary>
        event GenericEventHandler<GenericEventArgs<ApplicationAction, string[]>> ActionInvoked;
        event GenericEventHandler<GenericEventArgs<string>> PropertyChanged;
        event GenericEventHandler<GenericEventArgs<string[]>> MessageSend;

        string Guid { get; set; }

        string ApplicationName { get; set; }

        List<string[]> FriendlySoftwareName { get; set; }

        List<string[]> Description { get; set; }

        string HardwareName { get; set; }

        string HardwareVersion { get; set; }

        string Manufacturer { get; set; }

        string IconBrush { get; set; }

        string InitializationFile { get; set; }

        string ExecutablePath { get; set; }

        string Argument { get; set; }

        void Action(ApplicationAction action, string[] arguments);

        void Action(ApplicationAction action);

        bool IsEnabled { get; set; }

        bool IsConnected { get; set; }

        bool IsVisible { get; set; }

        bool HasUnsavedData { get; set; }

        bool AllowSwitchPatient { get; set; }

        void Send(string[] arguments);

        /// <summary>
        /// Services and Modules are plain string arrays that callers can replace wholesale.
        /// </summary>
        string[] Services { get; set; }
        
        string[] Modules { get; set; }

    }
}
