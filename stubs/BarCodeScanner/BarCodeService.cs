// Stands in for Acr.MvvmCross.Plugins.BarCodeScanner: Read opens the camera and completes with the text the camera reads,
// which the platform hands in with Scan.
using System.Threading.Tasks;

namespace Acr.MvvmCross.Plugins.BarCodeScanner
{
    public class BarCodeReadConfiguration
    {
    }

    public class BarCodeResult
    {
        public string Code { get; set; }
    }

    public interface IBarCodeService
    {
        Task<BarCodeResult> Read(BarCodeReadConfiguration config);
    }

    public class BarCodeService : IBarCodeService
    {
        private TaskCompletionSource<BarCodeResult> reading;

        public Task<BarCodeResult> Read(BarCodeReadConfiguration config)
        {
            reading = new TaskCompletionSource<BarCodeResult>();
            return reading.Task;
        }

        public bool Reading => reading != null;

        // the camera reads a text; false when no Read is waiting (the camera is closed)
        public bool Scan(string text)
        {
            var waiting = reading;
            reading = null;
            return waiting != null && waiting.TrySetResult(new BarCodeResult { Code = text });
        }
    }
}
