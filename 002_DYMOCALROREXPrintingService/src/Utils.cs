using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace DYMO.CALROREX.Printing.Service
{
    internal static class Utils
    {
        internal static void Swap<T>(ref T d1, ref T d2)
        {
            T temp = d1;
            d1 = d2;
            d2 = temp;
        }

        /// <summary>
        /// Runs the function on a new STA thread (the label engine renders through WPF).
        /// </summary>
        internal static Task<T> RunTaskSTA<T>(Func<T> func)
        {
            var tcs = new TaskCompletionSource<T>();
            var thread = new Thread(() =>
            {
                try
                {
                    tcs.SetResult(func());
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return tcs.Task;
        }

        /// <summary>
        /// Reads a resource embedded in this assembly, named by its project path (e.g. @"Resources\x.cer").
        /// </summary>
        internal static byte[] ExtractEmbeddedResource(string path)
        {
            var asm = typeof(Utils).Assembly;
            using (var stream = asm.GetManifestResourceStream(typeof(Utils).Namespace + "." + path.Replace('\\', '.')))
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
