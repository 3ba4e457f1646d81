using System;
using System.IO;
using System.Linq;
using CalvezaApi;
using Device;

namespace CALVEZA.Mobile.Tests.Jobs
{
    // A job's test bench: the CALVEZA API stand-in on a free loopback port and a fresh phone pointed at it.
    public sealed class JobApp : IDisposable
    {
        /// <summary>
        /// Each bench has its own storage directory, which is deleted on Dispose, so phones never
        /// share what they stored.
        /// </summary>
        private readonly string deviceDir = Directory.CreateTempSubdirectory("calveza-device").FullName;

        public CalvezaServer Server { get; }
        public Phone Phone { get; }

        public JobApp(Action<CalvezaState> seed = null)
        {
            // Port 0 lets the system pick a free port; BaseUrl gives the one that was chosen.
            Server = CalvezaServer.Start(0);
            seed?.Invoke(Server.State);
            // The variable is process-wide, which is why tests run one at a time, so benches never
            // overwrite each other's address.
            Environment.SetEnvironmentVariable("CALVEZA_API_URL", Server.BaseUrl);
            Phone = new Phone(deviceDir);
        }

        public string Do(string command) => Phone.Do(command);

        // The seeded student Ada registers this phone, verifies it with the code the server sent and logs in: the screen is Root.
        public string SignIn(string pin = "1234")
        {
            foreach (var step in new[] { "type EditText01 Ada", "type EditText03 Lovelace", "type TextView03 ada@example.org", "type TextView05 S1001",
                "type fragmentDate 2001-12-10", "type PinEntry " + pin, "type TextView09 07700900001", "tap terms", "tap register" })
                Do(step);
            // The server records the verification code on the device, so the bench reads it there.
            Do("type validationcode " + Server.State.Devices.Values.Single().Code);
            Do("tap validate");
            Do("type txtPin " + pin);
            return Do("tap login");
        }

        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(deviceDir, true);
        }
    }
}
