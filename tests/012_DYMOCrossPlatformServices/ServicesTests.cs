using System.Collections.Generic;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Xunit;

namespace Tests._012
{
	public class OrderEvent : DYMOEvent<int> { }

	public class Listener
	{
		public List<int> Seen = new List<int>();
		public void On(int i) => Seen.Add(i);
	}

	/// <summary> The application services as a host wires them: 003 and 012 added to the locator, undo initialised. </summary>
	[Collection("ServiceLocator")]
	public class ServicesTests
	{
		public ServicesTests()
		{
			ServiceLocator.Instance.AddAssemblyToLocator(typeof(LabelFactory).Assembly);
			ServiceLocator.Instance.AddAssemblyToLocator(typeof(FileService).Assembly);
		}

		private static T Service<T>() where T : DYMO.CrossPlatform.Common.Interfaces.IDYMOService
			=> ServiceLocator.Instance.CreateServiceFromInterface<T>().Value;

		[Fact] // event bus
		public void EventsRunPreviewNormalPostview()
		{
			var seen = new List<string>();
			var ev = Service<IDYMOEventService>().GetEvent<OrderEvent>();
			System.Action<int> post = i => seen.Add("post" + i), normal = i => seen.Add("normal" + i), pre = i => seen.Add("pre" + i);
			ev.Subscribe(post, EDYMOEventType.Postview);
			ev.Subscribe(normal);
			ev.Subscribe(pre, EDYMOEventType.Preview);
			ev.Publish(1);
			Assert.Equal(new[] { "pre1", "normal1", "post1" }, seen);

			// Subscribers are held weakly: a collected one is dropped, a live one still called.
			var kept = new Listener();
			ev.Subscribe(kept.On);
			SubscribeAndForget(ev);
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			ev.Publish(2);
			Assert.Equal(new[] { 2 }, kept.Seen);
			Assert.Equal(4, System.Linq.Enumerable.Count(ev.Subscribers));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void SubscribeAndForget(OrderEvent ev) => ev.Subscribe(new Listener().On);

		[Fact] // undo/redo over the current label
		public void UndoRedoCurrentLabel()
		{
			var labels = Service<ILabelService>();
			var undo = Service<IUndoService>();
			undo.InitializeService(new[] { labels.CommandForUndoService });
			undo.InitializeStack();
			var a = Tests._013.RenderTests.MakeLabel();
			var b = Tests._013.RenderTests.MakeLabel();
			b.LayoutManager.AddLabelObject<IShapeObject>();
			labels.CurrentLabel = a;
			labels.CurrentLabel = b;
			Assert.Equal(4, labels.CurrentLabel.LayoutManager.LabelObjects.Count);
			undo.Undo(); // snapshots are clones of the label
			Assert.Equal(3, labels.CurrentLabel.LayoutManager.LabelObjects.Count);
			undo.Redo();
			Assert.Equal(4, labels.CurrentLabel.LayoutManager.LabelObjects.Count);

			// A rolled-back transaction restores the label it began with.
			using (var t = undo.CreateTransaction(true))
			{
				labels.CurrentLabel = a;
				t.Rollback();
			}
			Assert.Equal(4, labels.CurrentLabel.LayoutManager.LabelObjects.Count);

			// A transaction that changes nothing records no step; one that changes the label does.
			int steps = undo.Count;
			using (var t = undo.CreateTransaction(true))
				t.Commit();
			Assert.Equal(steps, undo.Count);
			using (var t = undo.CreateTransaction(true))
			{
				labels.CurrentLabel.LayoutManager.AddLabelObject<IShapeObject>();
				t.Commit();
			}
			Assert.Equal(steps + 1, undo.Count);
		}

		[Fact] // the stored "DontShowHint" list after its last hint is turned back on
		public void EmptyHintTokensReadBack()
		{
			var xml = new System.Text.StringBuilder();
			using (var writer = System.Xml.XmlWriter.Create(xml))
				new HintTokens().Serialize(writer);
			using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml.ToString())))
				Assert.Empty(HintTokens.Create(reader));
		}

		[Fact] // a printer whose driver the label catalogue does not know
		public void ConsumablesForAnUnknownDriverAreEmpty()
		{
			Assert.Empty(Service<IConsumableService>().ConsumablesForPrinter("DYMO Unknown Printer"));
		}

		[Fact] // file names
		public void RepairFilenameReplacesIllegalAndShortens()
		{
			var files = Service<IFileService>();
			Assert.Equal("a_b_c.dymo", files.RepairFilename("a/b:c.dymo"));
			Assert.Equal(30, files.RepairFilename(new string('x', 40) + ".dymo").Length);
		}
	}
}
