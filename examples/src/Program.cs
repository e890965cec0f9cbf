using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Skia;
using SkiaSharp;

namespace CrossPlatformExample
{
    /// <summary> The host's data mapping: 003's mapping of a table row onto the label's mapped objects. </summary>
    [DYMOExport(typeof(IDataMappingHelper))]
    public class HostDataMapping : IDataMappingHelper
    {
        public void ApplyMappings(ILabel<ILayoutManager> label, DataTable dataTable, int rowIndex) => DataMappingHelper.ApplyMappings(label, dataTable, rowIndex);

        /// <summary> This host maps whole labels, not one chosen object. </summary>
        public string GetMappedLabelObjectName(DataTable dataTable) => null;
    }

    /// <summary> The host's preferences: values kept by key for the run; serializable values kept as their XML. </summary>
    [DYMOExport(typeof(IApplicationPreferenceHelper), true)]
    public class HostPreferences : IApplicationPreferenceHelper
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            _values[key] = value;
            return true;
        }

        public T GetValueOrDefault<T>(string key, T defaultValue = default) => _values.TryGetValue(key, out var value) ? (T)value : defaultValue;

        public bool AddOrUpdateSerializableValue(string key, IDYMOXMLSerializable serializable)
        {
            var xml = new StringBuilder();
            using (var writer = XmlWriter.Create(xml))
                SerializationHelper.Serialize(writer, serializable);
            return AddOrUpdateValue(key, xml.ToString());
        }

        public T GetSerializableValueOrDefault<T>(string key, T defaultValue = default) where T : IDYMOXMLSerializable, new()
        {
            if (!_values.TryGetValue(key, out var xml))
                return defaultValue;
            using (var reader = XmlReader.Create(new StringReader((string)xml)))
                return SerializationHelper.Deserialize<T>(reader);
        }

        public void ClearPreferences() => _values.Clear();

        /// <summary> Nothing to store: this host keeps its preferences for the run only. </summary>
        public Task SaveLocal() => Task.CompletedTask;
    }

    /// <summary> Makes a label through the application services, saves, opens and renders it, keeps preferences and zoom, and fills it from a CSV. </summary>
    public static class Program
    {
        static T Service<T>() where T : IDYMOService => ServiceLocator.Instance.CreateServiceFromInterface<T>().Value;

        public static int Main(string[] args)
        {
            var outDir = args.Length > 0 ? args[0] : ".";
            Directory.CreateDirectory(outDir);

            // The host adds the assemblies the locator does not load by itself, then hands in its helpers.
            ServiceLocator.Instance.AddAssemblyToLocator("DYMO.CrossPlatform.Services");
            ServiceLocator.Instance.AddAssemblyToLocator("DYMO.LabelAPI.Skia");
            ServiceLocator.Instance.AddAssemblyToLocator(typeof(Program).Assembly);
            var labels = Service<ILabelService>();
            var undo = Service<IUndoService>();
            undo.InitializeService(new[] { labels.CommandForUndoService });

            // A label for a catalogue paper, with a text object, made the current label.
            var label = (ILabel<ILayoutManager>)LabelFactory.CreateDynamicLabel((IDieCutLabelInfo)LabelInfoFactory.GetLabelInfoByName("30252 Address"));
            var text = label.LayoutManager.AddLabelObject<ITextObject>();
            text.FormattedText = new DYMOFormattedText("Hello from the example", "Arial", 14, new DYMOSolidColorBrush(DYMOColor.Black));
            labels.CurrentLabel = label;
            Console.WriteLine($"label: {label.LabelInfo.Name}, {label.LabelSize.Width} x {label.LabelSize.Height} in, objects: {label.LayoutManager.LabelObjects.Count}");

            // A second version with a shape; undo goes back to the text-only label, redo forward again.
            var withShape = (ILabel<ILayoutManager>)label.Clone();
            withShape.LayoutManager.AddLabelObject<IShapeObject>();
            labels.CurrentLabel = withShape;
            undo.Undo();
            Console.WriteLine($"after undo: {labels.CurrentLabel.LayoutManager.LabelObjects.Count} objects");
            undo.Redo();
            Console.WriteLine($"after redo: {labels.CurrentLabel.LayoutManager.LabelObjects.Count} objects");

            // Save through the file service, open the file again.
            var files = Service<IFileService>();
            var file = Path.Combine(outDir, "example.dlabel");
            files.SaveFile(file, labels.CurrentLabel).GetAwaiter().GetResult();
            ILabel<ILayoutManager> opened = files.OpenFile<DYMOLabel<ILayoutManager>>(file);
            Console.WriteLine($"saved and opened {file}: {opened.LayoutManager.LabelObjects.Count} objects");

            // Preferences through the preference service: the unit of measurement and the recent label list, read back.
            var preferences = Service<IPreferenceService>();
            preferences.CurrentMeasurementType = EMeasurementType.English;
            preferences.AddLabelToRecent(new FavoriteLabelWrapper { Item = file });
            Console.WriteLine($"preferences: units {preferences.CurrentMeasurementType}, recent labels: {string.Join(", ", preferences.RecentlySavedFiles.Select(p => Path.GetFileName(p.Item)))}");

            // One step of zoom in, kept in the preferences and loaded from them again.
            var zoom = Service<IZoomService>();
            var zoomBefore = zoom.ZoomLevel;
            zoom.IncrementZoom(EZoomDirection.In);
            zoom.LoadZoomLevelFromPreference();
            Console.WriteLine($"zoom: {zoomBefore} -> {zoom.ZoomLevel}");

            // Render the opened label at 300 dpi and write it as PNG.
            var png = Path.Combine(outDir, "example.png");
            using (var bitmap = (SkiaDYMOBitmap)ServiceLocator.Instance.CreateTypeFromInterface<IBitmapFactory>().CreateTrimmed(opened, new Resolution(300), false, true))
            using (var data = SKImage.FromBitmap(bitmap.SkiaBitmap).Encode(SKEncodedImageFormat.Png, 100))
            {
                File.WriteAllBytes(png, data.ToArray());
                Console.WriteLine($"rendered {png}: {bitmap.Width} x {bitmap.Height} px");
            }

            // A 3-row CSV mapped onto the text object, row by row, through the data service.
            ((ITextObject)labels.CurrentLabel.LayoutManager.LabelObjects.First(o => o is ITextObject)).AddMapping("Name");
            var table = new DataTable();
            table.Columns.Add(new DataColumn("Name"));
            foreach (var line in "Name\nAnn Archer\nBob Baker\nCy Cole".Split('\n').Skip(1))
            {
                var row = table.NewRow();
                row["Name"] = line;
                table.Rows.Add(row);
            }
            var dataService = Service<IDataService>();
            dataService.CurrentDataTable = table;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                dataService.CurrentRow = i;
                Console.WriteLine($"row {i}: {labels.CurrentLabel.LayoutManager.LabelObjects.OfType<ITextObject>().First().FormattedText.ToString().Trim()}");
            }
            return 0;
        }
    }
}
