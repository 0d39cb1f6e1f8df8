/*
 * Runs a one-window test of a BSC line on channel 0 of the native Hi-Net library. On load the form
 * initializes the channel. Open and Close switch which controls can be used. Send encodes the text
 * box to ANSI bytes and polls until transmission ends. Receive polls for blocks until EOT and
 * shows each block in the next empty one of five boxes. Receive runs on the UI thread and keeps
 * the window responsive with Application.DoEvents, which lets the Stop handler set the shared
 * static flag the loop checks; library failures are shown through ErrMsg.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace HiNet_Test
{
    public partial class FrmMain : Form
    {
        public FrmMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes channel 0 once, before any button is used. On a nonzero status the message
        /// is shown, but the form still opens with Open enabled.
        /// </summary>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            short ret;
            short CH = 0;

            // 初期化
            ret = HI32NT.initial(CH);
            if (ret != 0)
            {
                ErrMsg(ret);
            }
        }

        /// <summary>
        /// Opens channel 0 as a BSC line with fixed MODE, PROT and BPS values and empty IDs. Only
        /// on a zero status does the form switch to the open state. The label text set here is the
        /// exact string btnEnd_Click compares against to decide whether to close the line.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            short ret;
            short CH = 0;
            string ID1 = "";
            string ID2 = "";
            short MODE = 34;
            short PROT = 1;
            short BPS = 5;

            // 回線オープン
            ret = HI32NT.bscopen(CH, ref ID1, ref ID2, MODE, PROT, BPS);
            if (ret != 0)
            {
                ErrMsg(ret);
            }
            else
            {
                lblOpen.Text = "回線【 OPEN 】";
                lblOpen.BackColor = Color.Yellow;
                btnOpen.Enabled = false;
                btnClose.Enabled = true;
                btnSend.Enabled = true;
                btnRecv.Enabled = true;
                txtSend.Enabled = true; 
                txtRecv1.Enabled = true; 
                txtRecv2.Enabled = true; 
                txtRecv3.Enabled = true; 
                txtRecv4.Enabled = true; 
                txtRecv5.Enabled = true; 
                lblSendOK.Text = "";
                lblRecvOK.Text = "";
            }
        }

        /// <summary>
        /// Mirrors btnOpen_Click: on a zero status every control returns to its closed state and
        /// both status labels are cleared. On failure the form stays open.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            short ret;
            short CH = 0;

            // 回線クローズ
            ret = HI32NT.chclose(CH);
            if (ret != 0)
            {
                ErrMsg(ret);
            }
            else
            {
                lblOpen.Text = "回線【 CLOSE 】";
                lblOpen.BackColor = Color.White;
                btnOpen.Enabled = true;
                btnClose.Enabled = false;
                btnSend.Enabled = false;
                btnRecv.Enabled = false;
                txtSend.Enabled = false; 
                txtRecv1.Enabled = false; 
                txtRecv2.Enabled = false; 
                txtRecv3.Enabled = false; 
                txtRecv4.Enabled = false; 
                txtRecv5.Enabled = false; 
                lblSendOK.Text = "";
                lblRecvOK.Text = "";
            }
        }

        /// <summary>
        /// Sends the text box contents as one BSC block, then waits for the library to finish. Send
        /// and Receive are disabled meanwhile and re-enabled on every path through the non-empty
        /// branch, success or error.
        /// </summary>
        private void btnSend_Click(object sender, EventArgs e)
        {
            short ret;
            short CH = 0;
            string Msg = "";
            byte[] SendBuf;
            short LEN;
            short EM = 0;

            Msg = txtSend.Text;

            // This check also guarantees SendBuf has at least one byte, which SendBuf[0] below
            // needs.
            if (Msg == "" )
            {
                MessageBox.Show("送信データを先に入力してください");
            }
            else
            {
                btnSend.Enabled = false;
                btnRecv.Enabled = false;
                lblSendOK.Text = "";

                //送信メッセージを送信バッファにセットします。
                // The text is encoded in the ANSI code page of the current culture, both bytes of a
                // double-byte character kept.
                SendBuf = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage).GetBytes(Msg);
                // txtSend holds at most 1024 characters, so even at two bytes each the length (at
                // most 2048) fits in a short. Passing ref SendBuf[0] hands bscsend the address of
                // the first byte, and LEN tells it how many to read.
                LEN = (short)SendBuf.Length;

                // 送信
                ret = HI32NT.bscsend(CH, ref SendBuf[0], LEN, EM);
                if (ret != 0)
                {
                    ErrMsg(ret);
                }
                else
                {
                    // Seeding ret with 1 makes the loop run at least once. The first value other
                    // than 1 ends the wait: 0 means done, anything else goes to ErrMsg. There is
                    // no DoEvents here, so the window takes no clicks until the loop ends.
                    ret = 1;
                    while (ret == 1)
                    {
                        // 送信完了チェック
                        ret = HI32NT.sendck(CH);
                    }
                    if (ret != 0)
                    {
                        ErrMsg(ret);
                    }
                    else
                    {
                        //送信OK処理
                        lblSendOK.Text = "【送信完了】";
                    }
                }
                btnSend.Enabled = true;
                btnRecv.Enabled = true;
            }
        }

        /// <summary>
        /// Receives blocks inside this click handler until EOT arrives, Stop is pressed or an error
        /// occurs. The boxes are cleared first so RcvDataOn fills them from the top.
        /// </summary>
        private void btnRecv_Click(object sender, EventArgs e)
        {
            short ret = 0;
            short CH = 0;
            byte[] RecvBuf = new byte[1024];
            string wrkStr = "";
            int LEN = 0;

            btnSend.Enabled = false;
            btnRecv.Enabled = false;
            btnStop.Enabled = true;
            txtRecv1.Text = "";
            txtRecv2.Text = "";
            txtRecv3.Text = "";
            txtRecv4.Text = "";
            txtRecv5.Text = "";

            // Cleared before polling so a Stop press from an earlier receive does not end this one
            // at once.
            gbooStopFlag = false;

            lblRecvOK.Text = "【受信中】";

            do
            {
                Application.DoEvents();

                // 受信
                do
                {
                    // Queued clicks run here, which is the only way btnStop_Click can set the flag
                    // checked next.
                    Application.DoEvents();

                    if (gbooStopFlag)
                    {
                        btnSend.Enabled = true;
                        btnRecv.Enabled = true;
                        btnStop.Enabled = false;
                        lblRecvOK.Text = "";
                        return;
                    }
                    // hrecv returns 0 while nothing has arrived, so the inner loop keeps polling.
                    ret = HI32NT.hrecv(CH, ref RecvBuf[0]);
                    if (ret != 0)
                    {
                        // A set high bit marks an error, and as a short any negative status has
                        // it. ErrMsg strips that bit to pick the message.
                        if ((ret & 32768) == 32768)
                        {
                            ErrMsg(ret);
                            lblRecvOK.Text = "【受信Error】";
                            // Send and Receive come back only if the line is still open; CLOSE may
                            // have run during the wait.
                            btnSend.Enabled = btnClose.Enabled;
                            btnRecv.Enabled = btnClose.Enabled;
                            btnStop.Enabled = false;
                            return;
                        }
                        // Without the error bit, the low 13 bits give the byte count and bits
                        // 13–14 give the block kind, mapped to 1 (ETX, also for kinds 0 and 3), 2
                        // (ETB) or 3 (EOT). Example: 8292 = 8192 + 100 gives LEN 100 and kind 1,
                        // so ret becomes 2 and the 100 bytes are shown with [ETB].
                        LEN = ret & (8192 - 1);
                        switch (ret / 8192 & 3)
                        {
                            case 0:
                                ret = 1;
                                break;
                            case 1:
                                ret = 2;
                                break;
                            case 2:
                                ret = 3;
                                break;
                            case 3:
                                ret = 1;
                                break;
                        }
                    }
                }
                while (ret == 0);

                // ret is 1, 2 or 3 here, because the inner loop exits only on a nonzero value and
                // the switch above covers all four kinds.
                switch (ret)
                {
                    case 1:
                        // The bytes are turned back into text in the code page used when sending.
                        wrkStr = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage).GetString(RecvBuf, 0, LEN);
                        wrkStr = wrkStr + "[ETX]";
                        RcvDataOn(wrkStr);
                        break;

                    case 2:
                        wrkStr = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.ANSICodePage).GetString(RecvBuf, 0, LEN);
                        wrkStr = wrkStr + "[ETB]";
                        RcvDataOn(wrkStr);
                        break;

                    // EOT carries no data, and the outer loop ends after it.
                    case 3:
                        wrkStr = "[EOT]";
                        RcvDataOn(wrkStr);
                        break;
                }
            }
            while (ret != 3);

            // Reached only after EOT.
            lblRecvOK.Text = "【受信完了】";
            btnSend.Enabled = true;
            btnRecv.Enabled = true;
            btnStop.Enabled = false;
        }

        /// <summary>
        /// Only sets the flag. The receive loop sees it on its next pass and restores the buttons
        /// itself.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            gbooStopFlag = true;
        }

        /// <summary>
        /// If the status label shows the open text, channel 0 is closed (its result ignored) before
        /// the application exits.
        /// </summary>
        private void btnEnd_Click(object sender, EventArgs e)
        {
            if (lblOpen.Text == "回線【 OPEN 】")
            {
                // 回線をCLOSEしておきます
                HI32NT.chclose(0);
            }
            Application.Exit();
        }

        /// <summary>
        ///  受信データを画面に表示する処理
        /// </summary>
        /// <param name="Data"></param>
        private void RcvDataOn(string Data)
        {
            // Data goes into the first empty box, top to bottom; once all five hold text, further
            // blocks are dropped. Every block string ends with a marker, so a filled box never
            // reads as empty again.
            if (txtRecv1.Text == "")
            {
                txtRecv1.Text = Data;
            }
            else if (txtRecv2.Text == "")
            {
                txtRecv2.Text = Data;
            }
            else if (txtRecv3.Text == "")
            {
                txtRecv3.Text = Data;
            }
            else if (txtRecv4.Text == "")
            {
                txtRecv4.Text = Data;
            }
            else if (txtRecv5.Text == "")
            {
                txtRecv5.Text = Data;
            }
        }

        /// <summary>
        /// Clears the high bit first, so a status with or without the error flag gives the same
        /// text. For example, the short -32765 (bits 0x8003) becomes 3, the modem message. Codes
        /// with no case leave Msg empty and nothing is shown.
        /// </summary>
        private void ErrMsg(int errno)
        {
            string Msg = "";

            // エラーコードを求めます
            errno &= (32768 - 1);

            switch (errno)
            {
                case 2:
                    Msg = "送信バッファがオーバーフローしました";
                    break;
                case 3:
                    Msg = "モデムが繋がってないか、または異常です";
                    break;
                case 4:
                    Msg = "電話は既に繋がっています";
                    break;
                case 5:
                    Msg = "回線は既にオープンされています";
                    break;
                case 6:
                    Msg = "回線がオープンされていません";
                    break;


                case 9:
                    Msg = "I/Oアドレスの設定が誤っています";
                    break;

                case 17:
                    Msg = "送信処理でDLE・EOTを受信しました";
                    break;
                case 18:
                    Msg = "送信処理で相手局が無応答です";
                    break;
                case 19:
                    Msg = "送信処理でNAKを受信しました";
                    break;
                case 20:
                    Msg = "送信処理でDLE・EOTを受信しました";
                    break;
                case 21:
                    Msg = "送信処理で相手局が無応答です";
                    break;
                case 22:
                    Msg = "送信処理でNAKを受信しました";
                    break;
                case 23:
                    Msg = "送信処理で中断を受け取りました";
                    break;
                case 24:
                    Msg = "WACKのリトライアウト";
                    break;
                case 25:
                    Msg = "無通信タイムアウト";
                    break;
                case 26:
                    Msg = "送信でのハードエラー";
                    break;
                case 27:
                    Msg = "RVI(送信反転)を受け取りました";
                    break;
                case 28:
                    Msg = "送信時にEOTを受信しました";
                    break;

                case 33:
                    Msg = "受信処理でDLE・EOTを受信しました";
                    break;
                case 34:
                    Msg = "受信処理でバッファを越えるデータを受信しました";
                    break;
                case 35:
                    Msg = "受信処理で受信監視タイムアウトになりました";
                    break;


                case 49:
                    Msg = "自動ダイヤルのコマンドが誤っています";
                    break;
                case 53:
                    Msg = "電話機が発呼禁止になっています";
                    break;
                case 54:
                    Msg = "相手局が話中です";
                    break;
                case 56:
                    Msg = "電話がかかってきました";
                    break;
                case 57:
                    Msg = "電話接続後アンサートーンが帰ってきません";
                    break;
                case 58:
                    Msg = "電話接続後、相手局がでません";
                    break;
                case 59:
                    Msg = "ダイヤル終了後、回線が接続されません";
                    break;
            }

            if (Msg != "")
            {
                MessageBox.Show(Msg);
            }
        }
    }
}
