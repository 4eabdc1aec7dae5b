/*
 * Checks that each display job makes DisplayIC01 send the expected UDP datagrams in the expected
 * order. Jobs pairs a path and a JSON body with those datagrams. The theory binds a loopback
 * socket, aims a DisplayIC01 at its port, and runs Post to deserialize the body and call the
 * matching Write method. It then drains the queued datagrams and compares them with the expected
 * list. Template and Field build the expected frames, and every job expects Erase first.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Xunit;

namespace walocal.Tests
{
    /// <summary>
    /// Each display job as MainWindow.ListenHttp runs it: the posted JSON is deserialized,
    /// handed to DisplayIC01, and the datagrams are read from a UDP socket standing for the display
    /// </summary>
    public class DisplayTests
    {
        /// <summary>
        /// Expected first datagram of every job, and the only one for /clearscreen
        /// </summary>
        private const string Erase = "\u0001\u0002\u000C\u0004";

        /// <summary>
        /// Each row holds the path, the posted body and the datagrams in sending order. In the list
        /// jobs the first digit of a field picks order, name or value (2, 3, 4) and the second
        /// digit the entry, so the second entry's name "Bo" goes to field 32.
        /// </summary>
        public static IEnumerable<object[]> Jobs => new List<object[]>
        {
            new object[] { "/info", "{\"row1\":\"Längd\",\"row2\":\"Final\",\"row3\":\"Omgång 3\"}",
                new[] { Erase, Template("A6"), Field("11", "Längd"), Field("21", "Final"), Field("31", "Omgång 3") } },
            // å, ä and ö reach the display as one Latin-1 byte a character
            new object[] { "/single", "{\"text\":\"Åsa Öst, Västerås\"}",
                new[] { Erase, Template("A2"), Field("11", "Åsa Öst, Västerås") } },
            new object[] { "/list3", "{\"title\":\"Höjd\",\"order1\":\"1\",\"name1\":\"Ann\",\"value1\":\"1.80\",\"order2\":\"2\",\"name2\":\"Bo\",\"value2\":\"1.75\",\"order3\":\"3\",\"name3\":\"Cia\",\"value3\":\"1.70\"}",
                new[] { Erase, Template("A4"), Field("11", "Höjd"), Field("21", "1"), Field("31", "Ann"), Field("41", "1.80"),
                    Field("22", "2"), Field("32", "Bo"), Field("42", "1.75"), Field("23", "3"), Field("33", "Cia"), Field("43", "1.70") } },
            new object[] { "/list4", "{\"title\":\"Kula\",\"order1\":\"1\",\"name1\":\"Ann\",\"value1\":\"14.10\",\"order2\":\"2\",\"name2\":\"Bo\",\"value2\":\"13.90\",\"order3\":\"3\",\"name3\":\"Cia\",\"value3\":\"13.20\",\"order4\":\"4\",\"name4\":\"Dan\",\"value4\":\"12.80\"}",
                new[] { Erase, Template("H3"), Field("11", "Kula"), Field("21", "1"), Field("31", "Ann"), Field("41", "14.10"),
                    Field("22", "2"), Field("32", "Bo"), Field("42", "13.90"), Field("23", "3"), Field("33", "Cia"), Field("43", "13.20"),
                    Field("24", "4"), Field("34", "Dan"), Field("44", "12.80") } },
            new object[] { "/resulthp", "{\"name\":\"Ann\",\"club\":\"IFK\",\"height\":\"4.20\",\"jumps\":\"xo\",\"place\":\"(2)\"}",
                new[] { Erase, Template("H4"), Field("61", "Ann"), Field("71", "IFK"), Field("31", "4.20"), Field("41", "xo"), Field("51", "(2)") } },
            new object[] { "/resultjt", "{\"name\":\"Bo\",\"club\":\"IK\",\"result\":\"7.12\",\"round\":\"3\",\"place\":\"(1)\"}",
                new[] { Erase, Template("T4"), Field("61", "Bo"), Field("71", "IK"), Field("31", "7.12"), Field("81", "3"), Field("51", "(1)") } },
            // A field left out of the JSON is sent empty
            new object[] { "/resultjt", "{\"name\":\"Bo\",\"club\":\"IK\",\"result\":\"7.12\",\"place\":\"(1)\"}",
                new[] { Erase, Template("T4"), Field("61", "Bo"), Field("71", "IK"), Field("31", "7.12"), Field("81", ""), Field("51", "(1)") } },
            new object[] { "/clearscreen", "", new[] { Erase } },
        };

        [Theory]
        [MemberData(nameof(Jobs))]
        public void JobSendsEraseTemplateAndFields(string path, string body, string[] expected)
        {
            // Port 0 lets the system pick a free port, so parallel runs do not collide; the using
            // block closes the socket after each case.
            using (UdpClient receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                // The chosen port is read back from the bound socket so DisplayIC01 can be pointed
                // at it.
                int port = ((IPEndPoint)receiver.Client.LocalEndPoint).Port;
                Post(new DisplayIC01("127.0.0.1", port), path, body);

                // Latin-1 reads each byte as one character, so a character sent as two bytes shows
                List<string> received = new List<string>();
                IPEndPoint sender = null;
                // Reading only while a datagram is queued keeps Receive from blocking once the
                // job's datagrams are consumed.
                while (receiver.Available > 0)
                {
                    received.Add(Encoding.Latin1.GetString(receiver.Receive(ref sender)));
                }

                // Assert.Equal compares the sequences element by element, so a missing, extra or
                // reordered datagram fails the case.
                Assert.Equal(expected, received);
            }
        }

        /// <summary>
        /// Deserialize and hand on the body for the path, as MainWindow.ListenHttp does
        /// </summary>
        private static void Post(DisplayIC01 display, string path, string receivedData)
        {
            // A path not listed sends nothing. /clearscreen ignores the body, so its empty string
            // is never deserialized.
            switch (path)
            {
                case "/info":
                    display.WriteInfo(JsonConvert.DeserializeObject<Info>(receivedData));
                    break;
                case "/single":
                    display.WriteSingle(JsonConvert.DeserializeObject<Single>(receivedData));
                    break;
                case "/list3":
                    display.WriteList3(JsonConvert.DeserializeObject<List3>(receivedData));
                    break;
                case "/list4":
                    display.WriteList4(JsonConvert.DeserializeObject<List4>(receivedData));
                    break;
                case "/resulthp":
                    display.WriteResultHP(JsonConvert.DeserializeObject<ResultHP>(receivedData));
                    break;
                case "/resultjt":
                    display.WriteResultJT(JsonConvert.DeserializeObject<ResultJT>(receivedData));
                    break;
                case "/clearscreen":
                    display.ClearScreen();
                    break;
            }
        }

        private static string Template(string code)
        {
            // Template("A6") gives SOH, "A6", EOT, with no STX, which is what separates a template
            // from a field.
            return "\u0001" + code + "\u0004";
        }

        private static string Field(string field, string text)
        {
            // Field("32", "Bo") gives SOH, "32", STX, "Bo", EOT. An empty text still yields the
            // full frame, as the case with no round shows.
            return "\u0001" + field + "\u0002" + text + "\u0004";
        }
    }
}
