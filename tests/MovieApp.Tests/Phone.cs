/*
 * Test host for the reviews server replacement and the app. Start launches the server as a dotnet
 * process on a free local port and returns once it is listening. Phone runs the app through
 * Android.dll as a separate process, pointed at that Url and fed commands on standard input. Get
 * and Post call the same server directly to seed or read data, and Dispose kills it. The assembly
 * attribute turns off parallel tests, so no two tests run at once; the tests also share the static
 * Global flags.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MovieApp.Tests
{
    // Runs the reviews server replacement and the app on the stand-in device, as stubs/start does.
    sealed class Server : IDisposable
    {
        static readonly string Root = FindRoot();
        /// <summary>
        /// The build configuration is taken as the name of the folder above the framework folder,
        /// for example Debug for .../bin/Debug/net10.0/. The server and app builds are looked up
        /// under the same name.
        /// </summary>
        static readonly string Configuration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent.Name;
        readonly Process process;

        Server(Process process, string url)
        {
            this.process = process;
            Url = url;
        }

        public string Url { get; }

        public static Server Start(string alerts = "[]")
        {
            var data = Path.Combine(Directory.CreateTempSubdirectory().FullName, "films.json");
            // Each server gets its own copy of the data file in a new temp folder, with its empty
            // alerts list replaced by the given JSON array. The replacement happens only if
            // films.json contains the exact text "alerts": [].
            File.WriteAllText(data, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "films.json")).Replace("\"alerts\": []", "\"alerts\": " + alerts));
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            info.ArgumentList.Add(Path.Combine(Root, "stubs/ReviewsApi/bin", Configuration, "net10.0/ReviewsApi.dll"));
            // Port 0 lets the OS pick a free port, and the real address is read back from the
            // server's "Now listening on:" log line.
            info.ArgumentList.Add("--urls=http://127.0.0.1:0");
            info.ArgumentList.Add("--DataFile=" + data);
            var process = Process.Start(info);
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null)
            {
                var match = Regex.Match(line, @"Now listening on: (http://\S+)");
                if (match.Success)
                {
                    // Drains the rest of the server's output so that a full pipe cannot block the
                    // server.
                    process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
                    // The trailing slash lets callers append relative paths such as Api/Values.
                    return new Server(process, match.Groups[1].Value + "/");
                }
            }
            // Reached when the server's output ends without ever printing the listening line.
            throw new InvalidOperationException("The reviews server did not start.");
        }

        public string Get(string path)
        {
            using (var client = new HttpClient())
            {
                return client.GetStringAsync(Url + path).Result;
            }
        }

        public void Post(string path, string json)
        {
            using (var client = new HttpClient())
            {
                // A non-success answer, such as the NotFound the server returns for an unknown
                // MovieID, throws here and fails the test.
                client.PostAsync(Url + path, new StringContent(json, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
            }
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }

        // Starts the app on a device whose local data lives in home, sends the commands, and returns all it printed.
        public static string Phone(string url, string home, string androidId, params string[] commands)
        {
            return Phone(url, home, androidId, null, commands);
        }

        // The same, running afterStart once the first screen is shown and before the commands are sent.
        public static string Phone(string url, string home, string androidId, Action afterStart, params string[] commands)
        {
            var head = Path.Combine(Root, "MovieApp.Droid/bin", Configuration, "net10.0");
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            info.ArgumentList.Add(Path.Combine(head, "Android.dll"));
            info.ArgumentList.Add(Path.Combine(head, "MovieApp.Droid.dll"));
            // MOVIEAPP_API_URL becomes Global.ApiURL in MainActivity.OnCreate, and XDG_DATA_HOME
            // places the app's local data under home. The tests pass the same androidId string to
            // the server as the device id.
            info.Environment["MOVIEAPP_API_URL"] = url;
            info.Environment["ANDROID_ID"] = androidId;
            info.Environment["XDG_DATA_HOME"] = home;
            using (var process = Process.Start(info))
            {
                var output = new StringBuilder();
                string line;
                // The first screen ends at the first empty line. That line stops the loop and is
                // not stored.
                while ((line = process.StandardOutput.ReadLine()) != null && line.Length > 0)
                {
                    output.AppendLine(line);
                }
                // Runs after the first screen has printed, so its effects can reach the app only
                // through the app's later server calls.
                afterStart?.Invoke();
                // Reading the rest of the output starts before the commands are written, so
                // neither process waits on a full pipe.
                var rest = process.StandardOutput.ReadToEndAsync();
                process.StandardInput.Write(string.Join("\n", commands) + "\n");
                // Closing stdin tells the app that no more commands are coming.
                process.StandardInput.Close();
                // After two minutes the app is killed, and whatever it printed up to then is still
                // returned.
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                }
                // The added newline stands for the empty line the loop consumed. CRLF becomes \n
                // so the tests can match on \n.
                return output.Append('\n').Append(rest.Result).ToString().Replace("\r\n", "\n");
            }
        }

        public static string NewHome()
        {
            // A fresh folder on every call, so the app starts with no saved choices.
            return Directory.CreateTempSubdirectory().FullName;
        }

        // The screen printed after the last command.
        public static string LastScreen(string output)
        {
            // Keeps the text from the last "> " command line onward. If there is no command line,
            // LastIndexOf gives -1 and the whole output is returned.
            return output.Substring(output.LastIndexOf("\n> ", StringComparison.Ordinal) + 1);
        }

        /// <summary>
        /// If no folder above holds MovieApp.sln, dir eventually becomes null past the root and the
        /// loop throws.
        /// </summary>
        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "MovieApp.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }
    }
}
