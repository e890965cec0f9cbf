using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DYMO.Common;

namespace DYMO.WPFCommon.KeyboardShortcuts
{
    public class ShortcutInfo : IKeyboardShortcut, IEquatable<IKeyboardShortcut>
    {
        private string _content;
        public string Content 
        { 
            get
            {
                return _content;
            }

            set
            {
                // Content is stored in upper case, so "a" and "A" become the same key, and
                // equality ignores case. Setting it to null throws.
                _content = value.ToUpper();
            }
        }

        private ICommand _command;
        public ICommand Command 
        {
            get
            {
                return _command;
            }

            set
            {
                _command = value;
            }
        }
        /// <summary>
        /// CommandParameter is passed to the bound Command by the button and toggle-button
        /// shortcuts.
        /// </summary>
        public object CommandParameter { get; set; }
        public bool HideTilesAfterCommand { get; set; }

        /// <summary>
        /// this is used to determin whether the control found with the same name still resolves as this control.
        /// </summary>
        public FrameworkElement Control { get; set; }

        public string LimitTilesToChildrenOf { get; set; }
        public string LimitTilesToChildrenOfAnother { get; set; }
        public bool ShowOnlyMyTiles { get; set; }
        public IEventedDisposable UnRegisterOnDispose { get; set; }

        public IKeyboardShortcut Clone()
        {
            // The clone keeps the same Command, CommandParameter and Control references.
            // UnRegisterOnDispose is not copied.
            return new ShortcutInfo
            {
                Content = this.Content,
                Command = this.Command,
                CommandParameter = this.CommandParameter,
                HideTilesAfterCommand = this.HideTilesAfterCommand,
                Control = this.Control,
                LimitTilesToChildrenOf = this.LimitTilesToChildrenOf,
                ShowOnlyMyTiles = this.ShowOnlyMyTiles,
                LimitTilesToChildrenOfAnother = this.LimitTilesToChildrenOfAnother
            };
        }

        /// <summary>
        /// in order for two keyboardshortcuts to be equal, their commands must have the same string representations and their visual elements must
        /// have the same name, to ensure that the control still exists.  
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(IKeyboardShortcut other)
        {
            bool returnValue = false;

            // Controls are compared by Name and runtime type, not by reference, so a rebuilt
            // control with the same name still matches. A null Control on either side throws.
            // CommandParameter is not compared.
            if (Content.Equals(other.Content) &&
                HideTilesAfterCommand.Equals(other.HideTilesAfterCommand) &&
                ShowOnlyMyTiles.Equals(other.ShowOnlyMyTiles) &&
                Control.Name.Equals(other.Control.Name) &&
                Control.GetType().Equals(other.Control.GetType()) &&
                string.Equals(LimitTilesToChildrenOf, other.LimitTilesToChildrenOf) &&
                string.Equals(LimitTilesToChildrenOfAnother, other.LimitTilesToChildrenOfAnother)
                )
            {
                // command equality we use a string representation compare because normally we have a lot of instances of the same command, but they are 
                // not implementing a method Equals
                if (Command == null || other.Command == null)
                {
                    // If either Command is null, the commands count as matching, so a shortcut
                    // without a command equals any shortcut whose other fields match.
                    returnValue = true;
                }
                else if (Command.ToString().Equals(other.Command.ToString()))
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }

            return returnValue;
        }
    }
}
