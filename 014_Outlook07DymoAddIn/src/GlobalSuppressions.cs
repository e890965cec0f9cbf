using System.Diagnostics.CodeAnalysis;
[assembly: SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1121:UseBuiltInTypeAlias", Justification = "Reviewed. Prefer to show fully qualified type (Int32) for String.Format")]
[assembly: SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Outlook07DymoAddInController and Ribbon class are closely bound. They are kept in the same file.")]
