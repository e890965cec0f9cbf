// Stand-in for MonoMac.AppKit: the members the Mac host calls. There is no window server here:
// the status item and windows only hold their values, alerts are written to the console.
using System;
using System.Collections.Generic;
using System.Threading;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
    public enum NSApplicationActivationPolicy { Regular, Accessory, Prohibited }
    public enum NSAlertType { AlternateReturn = 0, DefaultReturn = 1, OtherReturn = -1, ErrorReturn = -2 }
    public enum NSCellStateValue { Mixed = -1, Off = 0, On = 1 }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification) { }
        public virtual void WillTerminate(NSNotification notification) { }
    }

    public class NSApplication : NSObject
    {
        static readonly NSApplication _shared = new NSApplication();
        readonly ManualResetEvent _terminated = new ManualResetEvent(false);
        int _modalCode;

        public static void Init() { }
        public static NSApplication SharedApplication { get { return _shared; } }
        public NSApplicationActivationPolicy ActivationPolicy { get; set; }
        public NSApplicationDelegate Delegate { get; set; }

        /// <summary>Launches the delegate, then keeps the process serving until Terminate.</summary>
        public void Run()
        {
            if (Delegate != null) Delegate.DidFinishLaunching(new NSNotification());
            _terminated.WaitOne();
        }

        public void Terminate(NSObject sender)
        {
            if (Delegate != null) Delegate.WillTerminate(new NSNotification());
            _terminated.Set();
            Environment.Exit(0);
        }

        /// <summary>
        /// Returns at once with the code last passed to StopModalWithCode (0 before any call),
        /// where AppKit blocks until the modal session is stopped.
        /// </summary>
        public int RunModalForWindow(NSWindow window) { return _modalCode; }
        public void StopModalWithCode(int code) { _modalCode = code; }
    }

    public class NSResponder : NSObject
    {
        public NSResponder() { }
        public NSResponder(IntPtr handle) : base(handle) { }
        public NSResponder(NSCoder coder) : base(coder) { }
    }

    public class NSWindow : NSResponder
    {
        public NSWindow() { }
        public NSWindow(IntPtr handle) : base(handle) { }
        public NSWindow(NSCoder coder) : base(coder) { }
        public string Title { get; set; }
    }

    public class NSWindowController : NSResponder
    {
        public NSWindowController(IntPtr handle) : base(handle) { }
        public NSWindowController(NSCoder coder) : base(coder) { }
        public NSWindowController(string windowNibName) { }
        public NSWindow Window { get; protected set; }
        public void Close() { }
    }

    public class NSControl : NSResponder
    {
        public bool Enabled { get; set; }
    }

    public class NSButton : NSControl
    {
        public NSCellStateValue State { get; set; }
        public string Title { get; set; }
    }

    public class NSTextField : NSControl
    {
        public string StringValue { get; set; }
    }

    public class NSStepper : NSControl
    {
        public int IntegerValue { get; set; }
    }

    public class NSComboBoxDataSource : NSObject
    {
        public virtual string CompletedString(NSComboBox comboBox, string uncompletedString) { return null; }
        public virtual int ItemCount(NSComboBox comboBox) { return 0; }
        public virtual int IndexOfItem(NSComboBox comboBox, string value) { return -1; }
        public virtual NSObject ObjectValueForItem(NSComboBox comboBox, int index) { return null; }
    }

    public class NSComboBox : NSTextField
    {
        public int VisibleItems { get; set; }
        public bool Completes { get; set; }
        public bool UsesDataSource { get; set; }
        public NSComboBoxDataSource DataSource { get; set; }
        public int SelectedIndex { get; private set; }
        public void SelectItem(int index) { SelectedIndex = index; }
    }

    public class NSImage : NSObject
    {
        /// <summary>
        /// Any name gives a new image in this stub; AppKit gives null for a name it cannot find.
        /// </summary>
        public static NSImage ImageNamed(string name) { return new NSImage(); }
    }

    public class NSMenuItem : NSObject
    {
        public NSMenuItem(string title) { Title = title; }
        public NSMenuItem(string title, EventHandler handler) : this(title) { Activated += handler; }
        public static NSMenuItem SeparatorItem { get { return new NSMenuItem(string.Empty); } }
        public string Title { get; set; }
        public event EventHandler Activated;
    }

    public class NSMenu : NSObject
    {
        readonly List<NSMenuItem> _items = new List<NSMenuItem>();
        public void AddItem(NSMenuItem item) { _items.Add(item); }
        public NSMenuItem ItemAt(int index) { return _items[index]; }
    }

    public class NSStatusItem : NSObject
    {
        public NSImage Image { get; set; }
        public bool HighlightMode { get; set; }
        public NSMenu Menu { get; set; }
    }

    public class NSStatusBar : NSObject
    {
        public static NSStatusBar SystemStatusBar { get; } = new NSStatusBar();
        /// <summary>
        /// The length is ignored here; AppKit sizes the item by it.
        /// </summary>
        public NSStatusItem CreateStatusItem(float length) { return new NSStatusItem(); }
    }

    public class NSAlert : NSObject
    {
        string _text;

        public static NSAlert WithMessage(string messageTitle, string defaultButton, string alternateButton, string otherButton, string informativeText)
        {
            return new NSAlert { _text = messageTitle + ": " + informativeText };
        }

        /// <summary>No one can answer here: the alert is written out and dismissed.</summary>
        public int RunModal()
        {
            Console.WriteLine(_text);
            return (int)NSAlertType.AlternateReturn;
        }
    }
}
