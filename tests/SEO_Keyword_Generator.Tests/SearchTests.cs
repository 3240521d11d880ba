/*
 * Runs whole searches against a local Python stub that answers suggestion requests. It checks the
 * rows and counts that result, the thread the list is filled on, and how stopping, closing and
 * exiting end a search. SuggestServer is built once for the class: it picks a free port, starts
 * the stub, waits until the stub accepts connections and sets http_proxy. It counts each line the
 * stub writes to stderr as one request. Each test sets a promotion website, checks providers,
 * clicks Start and pumps messages until Start is enabled again, which marks the end of the search.
 */
using System;
using System.Collections.Generic;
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
        public int requests;

        public SuggestServer() {
            // Binding to port 0 lets the system pick a free port, which is read back and released
            // so the stub can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries until a folder holds stubs; TrimEnd drops a trailing
            // separator, so GetDirectoryName moves up one level instead of only removing the
            // separator.
            while (!Directory.Exists(Path.Combine(root, "stubs")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            // The script path is quoted so that spaces in it survive, and the port is passed as
            // the script's argument.
            ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + Path.Combine(root, "stubs", "suggest_server.py") + "\" " + port);
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            process = Process.Start(start);
            // Output is read asynchronously, so this handler runs on another thread while the
            // tests read the count; Interlocked keeps each increment whole.
            process.ErrorDataReceived += delegate { Interlocked.Increment(ref requests); };
            process.BeginErrorReadLine();
            // Tries up to 101 connections, 100 ms apart (about 10 s), until the stub listens;
            // after the last failure the SocketException escapes and the fixture fails.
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
            // The variable stays set for the rest of the test process.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        }
        public void Dispose() {
            // IClassFixture disposes the server once, after the last test in the class, which
            // kills the stub.
            process.Kill();
        }
    }

    /// <summary>
    /// IClassFixture hands one shared SuggestServer to every test in this class.
    /// </summary>
    public class SearchTests : FormTest, IClassFixture<SuggestServer> {
        private SuggestServer server;

        public SearchTests(SuggestServer server) {
            this.server = server;
            // Every suggestion row should carry this website as its URL.
            find<TextBox>("textBoxPromotionWebsite").Text = "www.mysite.example";
        }

        private void checkProviders(params string[] providers) {
            CheckedListBox list = find<CheckedListBox>("checkedListBoxSearchProviders");
            foreach (string provider in providers)
                list.SetItemChecked(list.Items.IndexOf(provider), true);
        }
        private void waitWhile(Func<bool> condition) {
            Stopwatch watch = Stopwatch.StartNew();
            // DoEvents keeps the form's message loop running so the search can deliver rows and
            // enable Start again; the test fails after 30 s.
            while (condition()) {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void Search_AddsEachCheckedProvidersSuggestionsForEachKeyword() {
            // "link" and "Link" differ only in case and are each searched, giving separate rows.
            addRows("listViewMainKeywords", "seo", "link", "Link");
            checkProviders("Google", "Bing");
            click("buttonStartSearch");
            waitWhile(() => !find<Button>("buttonStartSearch").Enabled);
            string[] seo = { "seo tools", "seo tips", "seo audit", "seo checklist", "seo for beginners" };
            string[] link = { "link building", "link building strategies" };
            string[] capitalLink = { "Link building", "Link building strategies" };
            // Each keyword's suggestions appear once for each checked provider before the next
            // keyword starts: 5+5+2+2+2+2 = 18 rows.
            Assert.Equal(seo.Concat(seo).Concat(link).Concat(link).Concat(capitalLink).Concat(capitalLink), texts("listViewKeywords"));
            Assert.All(texts("listViewKeywords", 1), url => Assert.Equal("www.mysite.example", url));
            Assert.Equal("Suggestions found : 18", find<Label>("labelSuggestionsFound").Text);
        }

        [Fact]
        public void Search_ParsesYahooYoutubeAndAskAnswers() {
            addRows("listViewMainKeywords", "keyword");
            checkProviders("Yahoo", "Youtube", "Ask.com");
            click("buttonStartSearch");
            waitWhile(() => !find<Button>("buttonStartSearch").Enabled);
            string[] keyword = { "keyword research", "keyword planner", "keyword density" };
            // All three providers give the same three suggestions, so the list holds them three
            // times, 9 rows.
            Assert.Equal(keyword.Concat(keyword).Concat(keyword), texts("listViewKeywords"));
        }

        // Runs the action from the window's message loop, as a click would, once the search has found something more.
        private void whenFound(Action action, int found = 0) {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 20;
            timer.Tick += delegate {
                // Each tick compares the row count with found, and runs the action just once, on
                // the first tick where the count differs.
                if (items("listViewKeywords").Count == found)
                    return;
                timer.Stop();
                action();
            };
            timer.Start();
            // waitWhile pumps messages so the timer can tick, and returns once the action has run
            // and the timer has stopped.
            waitWhile(() => timer.Enabled);
        }

        [Fact]
        public void Search_SearchesTheKeywordsListedAtStartAndFillsTheListOnTheWindowsThread() {
            // 100 copies of one keyword at 5 suggestions each give 500 rows only if the search
            // keeps the list it had at start, even though row 0 is deleted below.
            addRows("listViewMainKeywords", Enumerable.Repeat("seo", 100).ToArray());
            checkProviders("Google");
            List<int> threads = new List<int>();
            // Records the thread of every count update; each one must be the test's own thread,
            // which created the form.
            find<Label>("labelSuggestionsFound").TextChanged += delegate { threads.Add(Thread.CurrentThread.ManagedThreadId); };
            click("buttonStartSearch");
            whenFound(() => {
                items("listViewMainKeywords")[0].Checked = true;
                click("buttonMainKeywordsDeleteSelected");
            });
            waitWhile(() => !find<Button>("buttonStartSearch").Enabled);
            Assert.Equal(500, items("listViewKeywords").Count);
            Assert.All(threads, thread => Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread));
        }

        // Ends a search of 100 keywords once it has found something, and checks that no request follows.
        private void endARunningSearch(Action end) {
            addRows("listViewMainKeywords", Enumerable.Repeat("seo", 100).ToArray());
            checkProviders("Google");
            // Requests are counted from here, because the fixture's counter runs across all tests
            // in the class.
            int before = server.requests;
            click("buttonStartSearch");
            whenFound(end);
            // Waits 300 ms for a request already in flight to be logged, then checks that none
            // arrives in the next 500 ms.
            Thread.Sleep(300);
            int requests = server.requests;
            Thread.Sleep(500);
            Assert.Equal(requests, server.requests);
            // Fewer than 100 requests for 100 keywords shows that the search ended early instead
            // of running to the end.
            Assert.True(requests - before < 100);
        }

        [Fact]
        public void StopSearch_EndsARunningSearchAndEnablesStart() {
            endARunningSearch(() => click("buttonStopSearch"));
            Assert.True(find<Button>("buttonStartSearch").Enabled);
            // Searches stopped in the middle of a request leave no connection taken: the next search still runs.
            for (int stops = 0; stops < 8; stops++) {
                // found is the row count before this start, so each search is stopped only after
                // it has added at least one row.
                int found = items("listViewKeywords").Count;
                click("buttonStartSearch");
                whenFound(() => click("buttonStopSearch"), found);
            }
            // After nine stopped searches, a fresh search of one keyword must still run to the end
            // with exactly its two suggestions.
            items("listViewMainKeywords").Clear();
            addRows("listViewMainKeywords", "link");
            items("listViewKeywords").Clear();
            click("buttonStartSearch");
            waitWhile(() => !find<Button>("buttonStartSearch").Enabled);
            Assert.Equal(new[] { "link building", "link building strategies" }, texts("listViewKeywords"));
        }

        [Fact]
        public void Close_EndsARunningSearch() {
            endARunningSearch(() => form.Close());
            // Closing the shown form disposes it.
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void Exit_EndsARunningSearchAndQuits() {
            // Application.Exit ends the message loop of the thread that calls it: this test has a thread of its own,
            // and afterwards takes off the quit message that Mono also posts to the thread that started WinForms.
            form.Dispose();
            // An exception thrown on that thread would not be reported as this test's failure, so
            // it is stored and checked after Join.
            Exception failure = null;
            Thread thread = new Thread(() => {
                try {
                    form = new MainForm();
                    form.Show();
                    endARunningSearch(() => click("buttonExit"));
                    // After Exit, the form must no longer be among the open forms.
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
