/*
 * Bridges a local HTTP endpoint to a UDP display: each POST body is parsed as JSON into the record
 * type for its path and handed to the display method for that layout, with every step logged to
 * the window. InitializeEquipment builds the display client and listener from saved settings, then
 * enters the listening loop. When the loop fails or its listener is closed, it closes the listener
 * and starts a timer whose handler reruns InitializeEquipment on the UI thread, rereading the
 * settings. Buttons send sample screens and the menu opens the settings dialog.
 */
using Newtonsoft.Json;
using System;
using Microsoft.Win32;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;

namespace walocal
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Null until a DisplayIC01 is created successfully; later initializations replace it.
        /// </summary>
        private DisplayIC01 display;
        private string displayIP;
        private int displayPort;

        HttpListener listener;
        private int httpPort;

        /// <summary>
        /// Last payload deserialized for each endpoint, overwritten on every matching POST.
        /// </summary>
        ResultHP resultHP;
        ResultJT resultJT;
        Info info;
        Single single;
        List3 list3;
        List4 list4;

        /// <summary>
        /// Latest restart timer; each ResetCommunications overwrites it, so the handler stops the
        /// timer that fired, not this field.
        /// </summary>
        System.Timers.Timer timer;

        public MainWindow()
        {
            InitializeComponent();

            logText.Inlines.Add("Starting application...");

            InitializeEquipment();
        }

        private void InitializeEquipment()
        {
            // Initialize display communication based on settings
            try
            {
                displayIP = Properties.Settings.Default.displayIP;
                displayPort = Properties.Settings.Default.displayPort;
                // The new client is built before the old one is closed, so if the constructor
                // throws, display keeps the working client.
                DisplayIC01 previousDisplay = display;
                display = new DisplayIC01(displayIP, displayPort);
                previousDisplay?.Close();
                infotextDisplayIP.Text = "Display ip: " + displayIP;
                infotextDisplayPort.Text = "Display port: " + displayPort;
                WriteToLog($"Initializing display type IC01, ip: {displayIP}, port: {displayPort}");
            }
            catch
            {
                WriteToLog("Error initializing display...");
            }

            // Initialize and start http server
            try
            {
                httpPort = Properties.Settings.Default.httpPort;
                listener = new HttpListener();
                infotextHttpPort.Text = "Http port: " + httpPort;
                listener.Prefixes.Add($"http://localhost:{httpPort}/");
                listener.Start();
                WriteToLog($"Initializing http listener on localhost, port: {httpPort}");
            }
            catch
            {
                WriteToLog("Error initializing or starting http listener...");
            }

            // Called even when Start failed: the loop's first wait then fails and its catch
            // schedules another attempt after 1.5 s, so initialization repeats until the listener
            // starts.
            ListenHttp();
        }

        /// <summary>
        /// Log to the log window
        /// </summary>
        /// <param name="str"></param>
        private void WriteToLog(string str)
        {
            // Timer callbacks run on a thread-pool thread, so the log is updated through the UI
            // dispatcher.
            Dispatcher.Invoke(() =>
            {
                logText.Inlines.Add("\n" + str);
                logView.ScrollToBottom();
            });
        }

        /// <summary>
        /// Wait for HTTP requests and handle them
        /// </summary>
        private async void ListenHttp()
        {
            // Being async void, nothing reaches the caller, so this try/catch handles every
            // failure; started on the UI thread, the loop resumes there after each await, so
            // display calls are made from it.
            try
            {
                WriteToLog($"Listening for http requests on localhost, port: {httpPort}");

                while (true)
                {
                    // Closing the listener surfaces here as an exception that leaves the loop.
                    HttpListenerContext context = await listener.GetContextAsync();
                    HttpListenerRequest request = context.Request;
                    HttpListenerResponse response = context.Response;

                    // ------------------------------------------------------
                    // Handle requests
                    string method = request.HttpMethod.ToUpper();
                    // Normalized so POST /Info matches "/info"; AbsolutePath drops the query
                    // string, so /info?x=1 matches too.
                    string path = request.Url.AbsolutePath.ToLower();

                    WriteToLog($"{request.HttpMethod} to {request.Url}");

                    // Response must declare this, otherwise it will not be read by the client
                    response.ContentType = "application/json";

                    // CORS headers, otherwise browsers won't allow connection
                    response.AddHeader("Access-Control-Allow-Origin", "*");
                    response.AddHeader("Access-Control-Allow-Headers", "Cache-Control, X-Requested-With, Content-Type, Accept, Origin, Authorization, Access-Control-Allow-Origin");
                    response.AddHeader("Access-Control-Allow-Methods", "OPTIONS, POST");

                    // Default HTTP status
                    response.StatusCode = (int)HttpStatusCode.OK;

                    // Handle different http methods
                    if (method == "OPTIONS")
                    {
                        // Deemed necessary by browsers, nothing else is required really
                    }
                    else if (method == "POST")
                    {
                        StreamReader streamReader = new StreamReader(request.InputStream, request.ContentEncoding);
                        string receivedData = streamReader.ReadToEnd();
                        request.InputStream.Close();
                        streamReader.Close();

                        // Only JsonException becomes a 400; any other exception, such as a failed
                        // display send, exits through the outer catch without a reply and triggers
                        // a restart.
                        try
                        {
                            if (path == "/info")
                            {
                                // Properties absent from the JSON stay null and go out as empty
                                // fields: {"row1":"A"} clears the screen, sets template A6, writes
                                // A to field 11 and empty text to 21 and 31.
                                info = JsonConvert.DeserializeObject<Info> (receivedData);
                                display.WriteInfo(info);
                                WriteToLog("Sending Info to display");
                            }
                            else if (path == "/single")
                            {
                                single = JsonConvert.DeserializeObject<Single>(receivedData);
                                display.WriteSingle(single);
                                WriteToLog("Sending Single Text to display");
                            }
                            else if (path == "/list3")
                            {
                                list3 = JsonConvert.DeserializeObject<List3>(receivedData);
                                display.WriteList3(list3);
                                WriteToLog("Sending list (3) to display");
                            }
                            else if (path == "/list4")
                            {
                                list4 = JsonConvert.DeserializeObject<List4>(receivedData);
                                display.WriteList4(list4);
                                WriteToLog("Sending list (4) to display");
                            }
                            else if (path == "/resulthp")
                            {
                                resultHP = JsonConvert.DeserializeObject<ResultHP>(receivedData);
                                display.WriteResultHP(resultHP);
                                WriteToLog("Sending Result to display");
                            }
                            else if (path == "/resultjt")
                            {
                                resultJT = JsonConvert.DeserializeObject<ResultJT>(receivedData);
                                display.WriteResultJT(resultJT);
                                WriteToLog("Sending Result to display");
                            }
                            else if (path == "/clearscreen")
                            {
                                display.ClearScreen();
                                WriteToLog($"Sending ClearScreen to display");
                            }
                            else
                            {
                                response.StatusCode = (int)HttpStatusCode.BadRequest;
                                WriteToLog($"Bad request {path}");
                            }
                        }
                        catch (JsonException)
                        {
                            response.StatusCode = (int)HttpStatusCode.BadRequest;
                            WriteToLog($"Bad request {path}");
                        }
                    }
                    else
                    {
                        // Any other method, such as GET, gets 405 with the same body.
                        response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
                    }

                    // Allways prepare and send reply if connection is still alive
                    byte[] replyBuffer = Encoding.UTF8.GetBytes($"{{\"Status\": \"Received\"}}");
                    // Every outcome sends the same {"Status": "Received"} body, so clients must
                    // check the status code; the doubled braces yield single braces.
                    response.OutputStream.Write(replyBuffer, 0, replyBuffer.Length);
                    response.Close();
                }
            }
            catch
            {
                // Reached on listener close or any unhandled error; the restart rebuilds both
                // display and listener.
                WriteToLog("Http listener error or forced to close, not listening for requests. Restarting soon...");

                // Kill and restart the listener and the display communication after a short delay
                KillListener();
                ResetCommunications();
            }
        }

        /// <summary>
        /// Clear display
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClearScreen_Click(object sender, RoutedEventArgs e)
        {
            display.ClearScreen();
            WriteToLog($"Sending ClearScreen test to display");
        }

        /// <summary>
        /// Write example of Long Jump result to display
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTestLJ_Click(object sender, RoutedEventArgs e)
        {
            // Sample jump result through the ResultJT layout, template T4, which has a round
            // field.
            display.WriteResultJT(new ResultJT
            {
                name = "Mike Powell",
                club = "USA",
                result = "8.95 WR",
                round = "5",
                place = "(1)"
            });
            WriteToLog($"Sending Long Jump test result to display");
        }

        /// <summary>
        /// Write example of Pole Vault result to display
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTestPV_Click(object sender, RoutedEventArgs e)
        {
            // Sample vault result through the ResultHP layout, template H4, with height and jumps
            // instead of round.
            display.WriteResultHP(new ResultHP
            {
                name = "Armand Duplantis",
                club = "SWE",
                height = "6.18 WR",
                jumps = "o",
                place = "(1)"
            });
            WriteToLog($"Sending Pole Vault test result to display");
        }

        public void KillListener()
        {
            // Public so SettingsDialog can force a restart: closing fails the pending wait in
            // ListenHttp, whose catch calls this again before scheduling the restart.
            listener.Close();
        }

        public void ResetCommunications()
        {
            // Create a timer with a 1.5 second interval.
            timer = new System.Timers.Timer(1500);
            // Hook up the Elapsed event for the timer. 
            timer.Elapsed += OnTimedEvent;
            // AutoReset stays true, but OnTimedEvent stops and disposes the timer after its
            // restart has run.
            timer.AutoReset = true;
            timer.Enabled = true;
        }

        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread, hence the Invoke below.
            WriteToLog("Restarting communications...");

            // Call initialize, the main thread needs to do this as non asynchronous code because of the display object
            Dispatcher.Invoke(() =>
            {
                InitializeEquipment();
            });

            // Stop the timer that fired, a failed restart has already started the next one
            ((System.Timers.Timer)source).Stop();
            ((System.Timers.Timer)source).Dispose();
        }

        #region Menu

        private void MenuExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void MenuSettings_Click(object sender, RoutedEventArgs e)
        {
            SettingsDialog sd = new SettingsDialog();
            // Shown without blocking, so requests keep being served while the dialog is open.
            sd.Show();
        }

        private void MenuAbout_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Lordavex hjälpprogram för displayer etc.\n\nVersion 1.0.0", "Om...");
        }
        #endregion
    }
}
