using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

namespace walocal
{
    /// <summary>
    /// Display interface so that different displays can be implemented properly
    /// </summary>
    interface IDisplay
    {
        void ClearScreen();
        void WriteInfo(Info i);
        void WriteSingle(Single s);
        void WriteList3(List3 t);
        void WriteList4(List4 t);
        void WriteResultJT(ResultJT r);
        void WriteResultHP(ResultHP r);
    }

    /// <summary>
    /// Display of type IC01, controlled over UDP
    /// </summary>
    class DisplayIC01 : IDisplay
    {
        /// <summary>
        /// Connected once to the display's address in the constructor, so every Send goes to that
        /// host without naming an endpoint.
        /// </summary>
        UdpClient client;

        // Ascii characters
        private const byte SOH = 0x01;
        private const byte STX = 0x02;
        private const byte EOT = 0x04;
        private const byte LF = 0x0A;
        private const byte ERL = 0x0B;
        private const byte ERP = 0x0C;
        private const byte CR = 0x0D;
        private const byte DLE = 0x10;

        /// <summary>
        /// The whole erase command goes out as one datagram, and these bytes never change.
        /// </summary>
        private readonly byte[] erase = { SOH, STX, ERP, EOT };

        /// <summary>
        /// A host that cannot be resolved throws here. InitializeEquipment catches that and keeps
        /// using the previous display.
        /// </summary>
        public DisplayIC01(string ipaddress, int port)
        {
            client = new UdpClient(ipaddress, port);
        }

        /// <summary>
        /// Close the connection to the display
        /// </summary>
        public void Close()
        {
            client.Close();
        }

        /// <summary>
        /// Send clear screen command in specified template
        /// </summary>
        public void ClearScreen()
        {
            client.Send(erase, erase.Length);
        }

        public void WriteInfo(Info i)
        {
            // Every screen is written as clear, then template, then fields, each in its own
            // datagram, so the fields follow the template they address.
            ClearScreen();
            SetTemplate("A6");
            WriteField("11", i.row1);
            WriteField("21", i.row2);
            WriteField("31", i.row3);
        }

        public void WriteSingle(Single s)
        {
            ClearScreen();
            SetTemplate("A2");
            WriteField("11", s.text);
        }

        public void WriteList3(List3 l)
        {
            ClearScreen();
            SetTemplate("A4");
            WriteField("11", l.title);
            WriteField("21", l.order1);
            WriteField("31", l.name1);
            WriteField("41", l.value1);
            WriteField("22", l.order2);
            WriteField("32", l.name2);
            WriteField("42", l.value2);
            WriteField("23", l.order3);
            WriteField("33", l.name3);
            WriteField("43", l.value3);
        }

        public void WriteList4(List4 l)
        {
            ClearScreen();
            SetTemplate("H3");
            WriteField("11", l.title);
            WriteField("21", l.order1);
            WriteField("31", l.name1);
            WriteField("41", l.value1);
            WriteField("22", l.order2);
            WriteField("32", l.name2);
            WriteField("42", l.value2);
            WriteField("23", l.order3);
            WriteField("33", l.name3);
            WriteField("43", l.value3);
            WriteField("24", l.order4);
            WriteField("34", l.name4);
            WriteField("44", l.value4);
        }

        public void WriteResultHP(ResultHP r)
        {
            ClearScreen();
            SetTemplate("H4");                  // Layout mode 4
            WriteField("61", r.name);
            WriteField("71", r.club);
            WriteField("31", r.height);
            WriteField("41", r.jumps);
            WriteField("51", r.place);
        }

        public void WriteResultJT(ResultJT r)
        {
            ClearScreen();
            SetTemplate("T4");                  // Layout mode 4
            WriteField("61", r.name);
            WriteField("71", r.club);
            WriteField("31", r.result);
            WriteField("81", r.round);
            WriteField("51", r.place);
        }

        /// <summary>
        /// Send set template command, with specified values
        /// </summary>
        /// <param name="code"></param>
        private void SetTemplate(string code)
        {
            List<byte> buffer = new List<byte>();

            buffer.Add(SOH);

            foreach (char c in code)
            {
                // Each char becomes one byte, so only characters up to U+00FF pass unchanged;
                // higher ones keep just their low 8 bits.
                buffer.Add((byte)c);
            }

            buffer.Add(EOT);

            byte[] message = buffer.ToArray();
            client.Send(message, message.Length);
        }

        /// <summary>
        /// Send write field command with specified values
        /// </summary>
        /// <param name="field"></param>
        /// <param name="data"></param>
        private void WriteField(string field, string data)
        {
            // Frame layout is SOH, field code, STX, data, EOT. For field "11" and data "AB" the
            // datagram is 01 31 31 02 41 42 04, seven bytes.
            List<byte> buffer = new List<byte>();

            // Start transmission
            buffer.Add(SOH);

            // Add field number
            foreach (char c in field)
            {
                buffer.Add((byte)c);
            }

            // New data record in same transmission
            buffer.Add(STX);

            // Add field data, a field left out of the JSON is sent empty
            foreach (char c in data ?? "")
            {
                // This uses the same one-byte cast as SetTemplate, so the text is not encoded as
                // UTF-8.
                buffer.Add((byte)c);
            }

            // End transmission
            buffer.Add(EOT);

            // Convert buffer to array and send
            byte[] message = buffer.ToArray();
            client.Send(message, message.Length);

        }
    }
}
