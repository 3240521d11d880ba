using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Keyword_Scraper.Tests {
    // Starts stubs/suggest_server.py and points the program at it with the ordinary http_proxy setting.
    public class SuggestServer : IDisposable {
        private Process process;

        public SuggestServer() {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "stubs")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + Path.Combine(root, "stubs", "suggest_server.py") + "\" " + port);
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            process = Process.Start(start);
            process.ErrorDataReceived += delegate { };
            process.BeginErrorReadLine();
            for (int tries = 0; ; tries++) {
                try {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                } catch (SocketException) {
                    if (tries == 100)
                        throw;
                    Thread.Sleep(100);
                }
            }
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        }
        public void Dispose() {
            process.Kill();
        }
    }

    public class SearchTests : FormTest, IClassFixture<SuggestServer> {
        public SearchTests(SuggestServer server) {
            find<TextBox>("textBoxPromotionWebsite").Text = "www.mysite.example";
        }

        private void checkProviders(params string[] providers) {
            CheckedListBox list = find<CheckedListBox>("checkedListBoxSearchProviders");
            foreach (string provider in providers)
                list.SetItemChecked(list.Items.IndexOf(provider), true);
        }
        private void waitWhile(Func<bool> condition) {
            Stopwatch watch = Stopwatch.StartNew();
            while (condition()) {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void Search_AddsEachCheckedProvidersSuggestionsForEachKeyword() {
            addRows("listViewMainKeywords", "seo", "link");
            checkProviders("Google", "Bing");
            click("buttonStartSearch");
            waitWhile(() => !find<Button>("buttonStartSearch").Enabled);
            string[] seo = { "seo tools", "seo tips", "seo audit", "seo checklist", "seo for beginners" };
            string[] link = { "link building", "link building strategies" };
            Assert.Equal(seo.Concat(seo).Concat(link).Concat(link), texts("listViewKeywords"));
            Assert.All(texts("listViewKeywords", 1), url => Assert.Equal("www.mysite.example", url));
            Assert.Equal("Suggestions found : 14", find<Label>("labelSuggestionsFound").Text);
        }

        [Fact]
        public void Search_ParsesYahooYoutubeAndAskAnswers() {
            addRows("listViewMainKeywords", "keyword");
            checkProviders("Yahoo", "Youtube", "Ask.com");
            click("buttonStartSearch");
            waitWhile(() => !find<Button>("buttonStartSearch").Enabled);
            string[] keyword = { "keyword research", "keyword planner", "keyword density" };
            Assert.Equal(keyword.Concat(keyword).Concat(keyword), texts("listViewKeywords"));
        }

        private void endARunningSearch(string button) {
            addRows("listViewMainKeywords", Enumerable.Repeat("seo", 100).ToArray());
            checkProviders("Google");
            ListView.ListViewItemCollection suggestions = items("listViewKeywords");
            click("buttonStartSearch");
            waitWhile(() => suggestions.Count == 0);
            click(button);
            int found = suggestions.Count;
            Thread.Sleep(500);
            Assert.Equal(found, suggestions.Count);
            Assert.True(found < 500);
        }

        [Fact]
        public void StopSearch_EndsARunningSearchAndEnablesStart() {
            endARunningSearch("buttonStopSearch");
            Assert.True(find<Button>("buttonStartSearch").Enabled);
        }

        [Fact]
        public void Exit_EndsARunningSearchAndQuits() {
            // Application.Exit ends the message loop of the thread that calls it: this test has a thread of its own,
            // and afterwards takes off the quit message that Mono also posts to the thread that started WinForms.
            form.Dispose();
            Exception failure = null;
            Thread thread = new Thread(() => {
                try {
                    form = new MainForm();
                    form.Show();
                    endARunningSearch("buttonExit");
                    Assert.DoesNotContain(form, Application.OpenForms.Cast<Form>());
                } catch (Exception e) {
                    failure = e;
                }
            });
            thread.Start();
            thread.Join();
            Application.DoEvents();
            Assert.Null(failure);
        }
    }
}
