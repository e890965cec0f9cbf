using System;
using System.Windows;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    // DymoRichTextBox asks its host for a new size when its text block changes; the host answers Size.Empty to keep the size.
    public delegate Size ResizeRequestEventHandler(DymoRichTextBox sender, ResizeRequestEventArgs e);

    public class ResizeRequestEventArgs : EventArgs
    {
        public ResizeRequestEventArgs(DymoTextBlock textBlock, Size size)
        {
            TextBlock = textBlock;
            Size = size;
        }

        public DymoTextBlock TextBlock { get; private set; }
        public Size Size { get; private set; }
    }
}
