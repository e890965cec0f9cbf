/*
 * Exercises TcpCommunications against a loopback TcpListener, with a background task playing the
 * printer, plus a one-way Binding from an INotifyPropertyChanged source to a plain property. The
 * transport tests check that Read returns exactly the count asked, waits for a reply split over
 * two writes, and throws once the peer has closed.
 */
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Shared.Communications;
using Xunit;

namespace Tests._008
{
	public class Person : INotifyPropertyChanged
	{
		private string _name;
		public event PropertyChangedEventHandler PropertyChanged;

		public string Name
		{
			get { return _name; }
			// Raising PropertyChanged on each set is what lets the binding see a new name.
			set { _name = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name))); }
		}
	}

	public class Label
	{
		public string Text { get; set; }
	}

	// TCP transport to a printer over loopback, and a code-behind binding.
	[Collection("ServiceLocator")]
	public class TransportAndBindingTests
	{
		[Fact]
		public async Task TcpTransportWritesAndReadsExactCounts()
		{
			// Port 0 lets the system choose a free port, read back from LocalEndpoint.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				int port = ((IPEndPoint)listener.LocalEndpoint).Port;
				Task echo = Task.Run(() =>
				{
					using (var peer = listener.AcceptTcpClient())
					{
						var buffer = new byte[3];
						var stream = peer.GetStream();
						int read = 0;
						while (read < 3) read += stream.Read(buffer, read, 3 - read);
						stream.Write(new byte[] { buffer[2], buffer[1], buffer[0] }, 0, 3);
					}
				});

				ICommunicationsProtocol tcp = new TcpCommunications();
				// The connection string is the host and port separated by a semicolon.
				await tcp.Open("127.0.0.1;" + port);
				tcp.Write(new byte[] { 1, 2, 3 }, 3, EChannels.Command);
				var reply = new byte[3];
				Assert.Equal(3, tcp.Read(reply, 3, EChannels.Command));
				Assert.Equal(new byte[] { 3, 2, 1 }, reply);
				// Waiting for the echo task ensures the peer socket is disposed before the next
				// read.
				Assert.True(echo.Wait(5000));
				// The peer has closed: a read that gets fewer bytes than asked fails.
				Assert.Throws<DYMOCommunicationException>(() => tcp.Read(reply, 3, EChannels.Command));
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public async Task TcpTransportReadsAReplyThatArrivesInParts()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				int port = ((IPEndPoint)listener.LocalEndpoint).Port;
				Task printer = Task.Run(async () =>
				{
					using (var peer = listener.AcceptTcpClient())
					{
						peer.GetStream().Write(new byte[] { 1, 2 }, 0, 2);
						// The pause splits the reply, so Read must wait for the last byte rather
						// than return after two.
						await Task.Delay(300);
						peer.GetStream().Write(new byte[] { 3 }, 0, 1);
					}
				});

				ICommunicationsProtocol tcp = new TcpCommunications();
				await tcp.Open("127.0.0.1;" + port);
				var reply = new byte[3];
				Assert.Equal(3, tcp.Read(reply, 3, EChannels.Command));
				Assert.Equal(new byte[] { 1, 2, 3 }, reply);
				Assert.True(printer.Wait(5000));
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public void OneWayBindingUpdatesItsTarget()
		{
			var person = new Person { Name = "Ann" };
			var label = new Label();
			// Bind copies the current value at once; the later set reaches the label through
			// PropertyChanged.
			Binding<string>.Create().OneWay().FromSource(person, "Name").ToDestination(label, "Text").Bind();
			Assert.Equal("Ann", label.Text);
			person.Name = "Bob";
			Assert.Equal("Bob", label.Text);
		}
	}
}
