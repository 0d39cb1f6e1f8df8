using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace HiNet_Test.Tests
{
    /// <summary>
    /// Each job of FrmMain run through its own handlers against the looped-back stand-in of the
    /// adapter library (stubs/). Every form's Load initialises channel 0, so each test starts on a
    /// closed line with nothing queued. The tests run in the Japanese culture, whose ANSI code page
    /// is Shift-JIS (932).
    /// </summary>
    public class FrmMainTests : IDisposable
    {
        const string NotOpen = "回線がオープンされていません";

        readonly CultureInfo culture = CultureInfo.CurrentCulture;
        readonly FrmMain form = new FrmMain();

        public FrmMainTests()
        {
            CultureInfo.CurrentCulture = new CultureInfo("ja-JP");
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            CultureInfo.CurrentCulture = culture;
        }

        T Get<T>(string name) where T : Control
        {
            return (T)form.Controls[name];
        }

        /// <summary>
        /// Calls the form's handler through <see cref="Messages"/>; returns the message boxes shown.
        /// </summary>
        string[] Click(string handler, Action onTick = null)
        {
            return Messages(() => Click(form, handler), onTick);
        }

        internal static void Click(FrmMain target, string handler)
        {
            Handler(handler).Invoke(target, new object[] { target, EventArgs.Empty });
        }

        static MethodInfo Handler(string name)
        {
            return typeof(FrmMain).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        string[] Boxes()
        {
            return Enumerable.Range(1, 5).Select(i => Get<TextBox>("txtRecv" + i).Text).ToArray();
        }

        bool[] Enabled(params string[] names)
        {
            return names.Select(n => Get<Control>(n).Enabled).ToArray();
        }

        static readonly string[] LineControls =
            { "btnClose", "btnSend", "btnRecv", "txtSend", "txtRecv1", "txtRecv2", "txtRecv3", "txtRecv4", "txtRecv5" };

        /// <summary>
        /// Runs the action while a timer runs <paramref name="onTick"/> once and then closes each
        /// message box that shows; returns the boxes' texts. The timer ticks while the action pumps
        /// messages (a message box's own loop, or the receive loop's DoEvents).
        /// </summary>
        internal static string[] Messages(Action action, Action onTick = null)
        {
            var texts = new System.Collections.Generic.List<string>();
            var timer = new Timer { Interval = 50 };
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                // A receive that is still waiting after five seconds is ended by closing the line
                // under it, so that a broken job fails its test instead of hanging the run.
                if (++ticks == 100)
                {
                    HI32NT.chclose(0);
                }
                if (onTick != null)
                {
                    var tick = onTick;
                    onTick = null;
                    tick();
                }
                // Mono's message box is a form of its own that keeps its text in msgbox_text.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return texts.ToArray();
        }

        static short Receive(out string text)
        {
            var data = new byte[1024];
            short ret = HI32NT.hrecv(0, ref data[0]);
            text = new string(data.Take(ret & 8191).Select(b => (char)b).ToArray());
            return ret;
        }

        static void Queue(string text, short em)
        {
            byte[] data = text.Select(c => (byte)c).ToArray();
            Assert.Equal(0, HI32NT.bscsend(0, ref data[0], (short)data.Length, em));
        }

        void Send(string text)
        {
            Get<TextBox>("txtSend").Text = text;
            Assert.Empty(Click("btnSend_Click"));
        }

        [Fact]
        public void Open_shows_the_line_open_and_enables_its_controls()
        {
            Assert.Empty(Click("btnOpen_Click"));

            Assert.Equal("回線【 OPEN 】", Get<Label>("lblOpen").Text);
            Assert.Equal(Color.Yellow, Get<Label>("lblOpen").BackColor);
            Assert.All(Enabled(LineControls), Assert.True);
            Assert.False(Get<Button>("btnOpen").Enabled);
        }

        [Fact]
        public void Close_shows_the_line_closed_and_disables_its_controls()
        {
            Click("btnOpen_Click");

            Assert.Empty(Click("btnClose_Click"));

            Assert.Equal("回線【 CLOSE 】", Get<Label>("lblOpen").Text);
            Assert.Equal(Color.White, Get<Label>("lblOpen").BackColor);
            Assert.All(Enabled(LineControls), Assert.False);
            Assert.True(Get<Button>("btnOpen").Enabled);
            Assert.Equal(new[] { NotOpen }, Click("btnClose_Click"));
        }

        [Fact]
        public void Send_sends_the_text_as_one_block_and_refuses_an_empty_box()
        {
            Click("btnOpen_Click");

            Assert.Equal(new[] { "送信データを先に入力してください" }, Click("btnSend_Click"));
            Assert.Equal(0, Receive(out _));

            Send("HELLO 1");

            Assert.Equal("【送信完了】", Get<Label>("lblSendOK").Text);
            Assert.Equal(7, Receive(out string sent));
            Assert.Equal("HELLO 1", sent);

            // Both bytes of each Shift-JIS character are sent.
            Send("テスト");
            Assert.Equal(6, Receive(out sent));
            Assert.Equal("\x83\x65\x83\x58\x83\x67", sent);
        }

        [Fact]
        public void Send_shows_the_adapter_error_and_no_completion()
        {
            Click("btnOpen_Click");
            for (int i = 0; i < 8; i++)
            {
                Queue("X", 0);
            }
            Get<TextBox>("txtSend").Text = "Y";

            Assert.Equal(new[] { "送信バッファがオーバーフローしました" }, Click("btnSend_Click"));
            Assert.Equal("", Get<Label>("lblSendOK").Text);
            Assert.True(Get<Button>("btnSend").Enabled);
        }

        [Fact]
        public void Receive_fills_a_box_per_block_then_EOT()
        {
            Click("btnOpen_Click");
            Send("ABCテスト");
            Queue("DE", 1);
            Get<TextBox>("txtRecv4").Text = "old";

            Assert.Empty(Click("btnRecv_Click"));

            Assert.Equal(new[] { "ABCテスト[ETX]", "DE[ETB]", "[EOT]", "", "" }, Boxes());
            Assert.Equal("【受信完了】", Get<Label>("lblRecvOK").Text);
            Assert.Equal(new[] { true, true, false }, Enabled("btnSend", "btnRecv", "btnStop"));
        }

        [Fact]
        public void Receive_fills_the_boxes_in_order_and_drops_what_does_not_fit()
        {
            Click("btnOpen_Click");
            foreach (string text in new[] { "1", "2", "3", "4", "5", "6" })
            {
                Queue(text, 0);
            }

            Click("btnRecv_Click");

            Assert.Equal(new[] { "1[ETX]", "2[ETX]", "3[ETX]", "4[ETX]", "5[ETX]" }, Boxes());
            Assert.Equal("【受信完了】", Get<Label>("lblRecvOK").Text);
            Assert.Equal(0, Receive(out _));
        }

        [Fact]
        public void Receive_shows_the_error_when_the_line_closes_under_it()
        {
            Click("btnOpen_Click");

            string[] shown = Click("btnRecv_Click", () => HI32NT.chclose(0));

            Assert.Equal(new[] { NotOpen }, shown);
            Assert.Equal("【受信Error】", Get<Label>("lblRecvOK").Text);
        }

        [Fact]
        public void Stop_ends_a_waiting_receive()
        {
            Click("btnOpen_Click");

            Click("btnRecv_Click", () => Get<Button>("btnStop").PerformClick());

            Assert.Equal("", Get<Label>("lblRecvOK").Text);
            Assert.Equal(new[] { true, true, false }, Enabled("btnSend", "btnRecv", "btnStop"));
        }

        [Theory]
        [InlineData(0x8005, "回線は既にオープンされています")]
        [InlineData(0x8007, null)]
        public void ErrMsg_masks_the_error_bit_and_is_silent_for_unknown_codes(int errno, string expected)
        {
            string[] shown = Messages(() => Handler("ErrMsg").Invoke(form, new object[] { errno }));

            Assert.Equal(expected == null ? new string[0] : new[] { expected }, shown);
        }
    }

    /// <summary>
    /// Start and END, run as Program.Main runs the form.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// Runs Program.Main and, once its form is up, the job; returns whether the program ended
        /// by itself (else it is closed after five seconds), with the message boxes shown.
        /// </summary>
        static bool RunProgram(Action<FrmMain> job, out string[] shown)
        {
            string[] messages = null;
            int ticks = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                FrmMain main = Application.OpenForms.OfType<FrmMain>().SingleOrDefault();
                if (ticks++ == 0)
                {
                    messages = FrmMainTests.Messages(() => job(main));
                }
                else if (ticks == 100 && main != null)
                {
                    main.Close();
                }
            };
            timer.Start();
            try
            {
                typeof(FrmMain).Assembly.EntryPoint.Invoke(null, null);
            }
            finally
            {
                timer.Dispose();
            }
            shown = messages;
            return ticks < 100;
        }

        [Fact]
        public void Start_opens_the_window_and_initialises_channel_0()
        {
            string ID = "";
            HI32NT.bscopen(0, ref ID, ref ID, 34, 1, 5);
            string title = null;

            RunProgram(main =>
            {
                title = main.Text;
                // initial has closed the line left open above, so OPEN succeeds.
                FrmMainTests.Click(main, "btnOpen_Click");
                main.Close();
            }, out string[] shown);

            Assert.Equal("Hi-Net 簡易テストプログラム", title);
            Assert.Empty(shown);
        }

        [Fact]
        public void End_closes_an_open_line_and_exits()
        {
            bool exited = RunProgram(main =>
            {
                FrmMainTests.Click(main, "btnOpen_Click");
                FrmMainTests.Click(main, "btnEnd_Click");
            }, out string[] shown);

            Assert.True(exited);
            Assert.Empty(shown);
            Assert.Equal(6, HI32NT.chclose(0));
        }
    }
}
