// Stands in for the Zeroconf package (mDNS service resolver, not served here): the members the network
// printer discovery calls, handing on to Makaretu.Dns.Multicast.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Makaretu.Dns;

namespace Zeroconf
{
    public interface IService
    {
        string Name { get; }
        int Port { get; }
        IReadOnlyList<IReadOnlyDictionary<string, string>> Properties { get; }
    }

    public interface IZeroconfHost
    {
        string DisplayName { get; }
        string IPAddress { get; }
        IReadOnlyDictionary<string, IService> Services { get; }
    }

    internal class Service : IService
    {
        public string Name { get; set; }
        public int Port { get; set; }
        public List<IReadOnlyDictionary<string, string>> PropertyList { get; } = new List<IReadOnlyDictionary<string, string>>();
        public IReadOnlyList<IReadOnlyDictionary<string, string>> Properties => PropertyList;
    }

    internal class ZeroconfHost : IZeroconfHost
    {
        public string DisplayName { get; set; }
        public string IPAddress { get; set; }
        public Dictionary<string, IService> ServiceMap { get; } = new Dictionary<string, IService>();
        public IReadOnlyDictionary<string, IService> Services => ServiceMap;
    }

    public static class ZeroconfResolver
    {
        /// <summary>
        /// Asks for the given service types (e.g. "_pdl-datastream._tcp.local.") and gathers the answers
        /// for scanTime, once plus retries times; one host per announced instance, at its address record
        /// or else at the address it answered from.
        /// </summary>
        public static async Task<IReadOnlyList<IZeroconfHost>> ResolveAsync(IEnumerable<string> protocols, TimeSpan scanTime = default, int retries = 2,
            int retryDelayMilliseconds = 2000, Action<IZeroconfHost> callback = null, CancellationToken cancellationToken = default)
        {
            var records = new List<ResourceRecord>();
            var senders = new Dictionary<DomainName, string>();
            using (var mdns = new MulticastService())
            {
                mdns.AnswerReceived += (s, e) =>
                {
                    lock (records)
                    {
                        records.AddRange(e.Message.Answers.Concat(e.Message.AdditionalRecords));
                        foreach (var srv in e.Message.Answers.Concat(e.Message.AdditionalRecords).OfType<SRVRecord>())
                            senders[srv.Name] = e.RemoteEndPoint.Address.ToString();
                    }
                };
                mdns.Start();
                for (int i = 0; i <= retries; i++)
                {
                    foreach (var protocol in protocols)
                        mdns.SendQuery(protocol.TrimEnd('.'), type: DnsType.PTR);
                    await Task.Delay(scanTime, cancellationToken);
                    if (records.OfType<PTRRecord>().Any())
                        break;
                    await Task.Delay(retryDelayMilliseconds, cancellationToken);
                }
                mdns.Stop();
            }

            var hosts = new List<IZeroconfHost>();
            lock (records)
            {
                foreach (var protocol in protocols)
                {
                    var type = protocol.TrimEnd('.');
                    foreach (var ptr in records.OfType<PTRRecord>().Where(p => p.Name.ToString() == type).GroupBy(p => p.DomainName.ToString()).Select(g => g.First()))
                    {
                        var instance = ptr.DomainName;
                        var srv = records.OfType<SRVRecord>().FirstOrDefault(r => r.Name == instance);
                        if (srv == null)
                            continue;
                        var address = records.OfType<AddressRecord>().FirstOrDefault(r => r.Name == srv.Target);
                        var displayName = instance.Labels[0];
                        var host = (ZeroconfHost)hosts.FirstOrDefault(h => h.DisplayName == displayName);
                        if (host == null)
                        {
                            host = new ZeroconfHost { DisplayName = displayName, IPAddress = address?.Address.ToString() ?? senders[instance] };
                            hosts.Add(host);
                            // The callback runs here, once per new host and only after the whole
                            // scan has ended, whereas the package calls it as answers arrive.
                            callback?.Invoke(host);
                        }
                        var service = new Service { Name = type, Port = srv.Port };
                        foreach (var txt in records.OfType<TXTRecord>().Where(r => r.Name == instance))
                            service.PropertyList.Add(txt.Strings.Select(s => s.Split(new[] { '=' }, 2)).GroupBy(kv => kv[0]).ToDictionary(g => g.Key, g => g.First().Length > 1 ? g.First()[1] : string.Empty));
                        host.ServiceMap[protocol] = service;
                    }
                }
            }
            return hosts;
        }
    }
}
