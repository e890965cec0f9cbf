using System.Resources;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.rootlibrary.example/2007/xaml/RootLibrary.WPF", "RootLibrary.WPF" )]
[assembly: XmlnsDefinition("http://schemas.rootlibrary.example/2007/xaml/RootLibrary.WPF/Internal", "RootLibrary.WPF.Internal")]
[assembly: XmlnsDefinition("http://schemas.rootlibrary.example/2007/xaml/RootLibrary.WPF/Internal/IconViews", "RootLibrary.WPF.Internal.IconViews")]
[assembly: XmlnsDefinition("http://schemas.rootlibrary.example/2007/xaml/RootLibrary.WPF/Internal/FileTypeViews", "RootLibrary.WPF.Internal.FileTypeViews")]
[assembly: XmlnsDefinition("http://schemas.rootlibrary.example/2007/xaml/RootLibrary.WPF/Internal/StateStorage", "RootLibrary.WPF.Internal.StateStorage")]
[assembly: XmlnsDefinition("http://schemas.rootlibrary.example/2007/xaml/RootLibrary.WPF/Statusbar", "RootLibrary.WPF.StatusBar")]
[assembly: XmlnsDefinition("http://schemas.rootlibrary.example/2007/xaml/RootLibrary.WPF/FileTypes", "RootLibrary.WPF.FileTypes")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation/options", "System.Windows.Media")]


[assembly: NeutralResourcesLanguageAttribute("en")]
