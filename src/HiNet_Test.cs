/*
 * Declares FrmMain's controls and designer setup, plus P/Invoke bindings to the native
 * HI-NET32USB.dll. InitializeComponent builds each control and wires the Click and Load handlers.
 * Send, Receive, Stop, Close and every text box start disabled, so only Open and End work until
 * the line opens. HI32NT exposes the library's entry points as static externs that take the
 * channel number first and return a short status.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace HiNet_Test
{
    public partial class FrmMain : Form
    {
        private Button btnSend;
        private TextBox txtSend;
        private TextBox txtRecv1;
        private Button btnRecv;
        private Button btnOpen;
        private Button btnClose;
        private Button btnEnd;
        private Label lblOpen;
        private Label label1;
        private Label label2;
        private Label lblSendOK;
        private Label lblRecvOK;
        private Button btnStop;
        private TextBox txtRecv2;
        private TextBox txtRecv3;
        private TextBox txtRecv4;
        private TextBox txtRecv5;
        /// <summary>
        /// Being static, this is one flag for the whole process: btnRecv_Click clears and polls it,
        /// and btnStop_Click sets it.
        /// </summary>
        public static bool gbooStopFlag;

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container when disposing is true, then lets Form dispose the
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSend = new System.Windows.Forms.Button();
            this.txtSend = new System.Windows.Forms.TextBox();
            this.txtRecv1 = new System.Windows.Forms.TextBox();
            this.btnRecv = new System.Windows.Forms.Button();
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnEnd = new System.Windows.Forms.Button();
            this.lblOpen = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblSendOK = new System.Windows.Forms.Label();
            this.lblRecvOK = new System.Windows.Forms.Label();
            this.btnStop = new System.Windows.Forms.Button();
            this.txtRecv2 = new System.Windows.Forms.TextBox();
            this.txtRecv3 = new System.Windows.Forms.TextBox();
            this.txtRecv4 = new System.Windows.Forms.TextBox();
            this.txtRecv5 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnSend
            // 
            this.btnSend.Enabled = false;
            this.btnSend.Location = new System.Drawing.Point(340, 85);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(78, 19);
            this.btnSend.TabIndex = 0;
            this.btnSend.Text = "送信(BSC)";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // txtSend
            // 
            this.txtSend.Enabled = false;
            this.txtSend.Location = new System.Drawing.Point(12, 85);
            this.txtSend.MaxLength = 1024;
            this.txtSend.Multiline = true;
            this.txtSend.Name = "txtSend";
            this.txtSend.Size = new System.Drawing.Size(322, 95);
            this.txtSend.TabIndex = 1;
            // 
            // txtRecv1
            // 
            this.txtRecv1.Enabled = false;
            this.txtRecv1.Location = new System.Drawing.Point(12, 211);
            this.txtRecv1.MaxLength = 1024;
            this.txtRecv1.Name = "txtRecv1";
            this.txtRecv1.Size = new System.Drawing.Size(322, 19);
            this.txtRecv1.TabIndex = 2;
            // 
            // btnRecv
            // 
            this.btnRecv.Enabled = false;
            this.btnRecv.Location = new System.Drawing.Point(340, 211);
            this.btnRecv.Name = "btnRecv";
            this.btnRecv.Size = new System.Drawing.Size(78, 19);
            this.btnRecv.TabIndex = 3;
            this.btnRecv.Text = "受信";
            this.btnRecv.UseVisualStyleBackColor = true;
            this.btnRecv.Click += new System.EventHandler(this.btnRecv_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(12, 26);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(78, 23);
            this.btnOpen.TabIndex = 4;
            this.btnOpen.Text = "OPEN(BSC)";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnClose
            // 
            this.btnClose.Enabled = false;
            this.btnClose.Location = new System.Drawing.Point(131, 26);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(78, 23);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "CLOSE";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnEnd
            // 
            this.btnEnd.Location = new System.Drawing.Point(340, 26);
            this.btnEnd.Name = "btnEnd";
            this.btnEnd.Size = new System.Drawing.Size(78, 23);
            this.btnEnd.TabIndex = 7;
            this.btnEnd.Text = "END";
            this.btnEnd.UseVisualStyleBackColor = true;
            this.btnEnd.Click += new System.EventHandler(this.btnEnd_Click);
            // 
            // lblOpen
            // 
            this.lblOpen.AutoSize = true;
            this.lblOpen.BackColor = System.Drawing.Color.White;
            this.lblOpen.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblOpen.Location = new System.Drawing.Point(12, 9);
            this.lblOpen.Name = "lblOpen";
            this.lblOpen.Size = new System.Drawing.Size(87, 12);
            this.lblOpen.TabIndex = 8;
            this.lblOpen.Text = "回線 [CLOSE]";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Gold;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Location = new System.Drawing.Point(12, 70);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(113, 14);
            this.label1.TabIndex = 9;
            this.label1.Text = "送信データ(1024byte)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Gold;
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label2.Location = new System.Drawing.Point(12, 196);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(113, 14);
            this.label2.TabIndex = 10;
            this.label2.Text = "受信データ(1024byte)";
            // 
            // lblSendOK
            // 
            this.lblSendOK.AutoSize = true;
            this.lblSendOK.BackColor = System.Drawing.Color.Yellow;
            this.lblSendOK.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSendOK.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblSendOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSendOK.Location = new System.Drawing.Point(131, 70);
            this.lblSendOK.Name = "lblSendOK";
            this.lblSendOK.Size = new System.Drawing.Size(2, 14);
            this.lblSendOK.TabIndex = 12;
            // 
            // lblRecvOK
            // 
            this.lblRecvOK.AutoSize = true;
            this.lblRecvOK.BackColor = System.Drawing.Color.Yellow;
            this.lblRecvOK.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblRecvOK.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblRecvOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblRecvOK.Location = new System.Drawing.Point(131, 196);
            this.lblRecvOK.Name = "lblRecvOK";
            this.lblRecvOK.Size = new System.Drawing.Size(2, 14);
            this.lblRecvOK.TabIndex = 13;
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Location = new System.Drawing.Point(340, 236);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(78, 19);
            this.btnStop.TabIndex = 14;
            this.btnStop.Text = "停止";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // txtRecv2
            // 
            this.txtRecv2.Enabled = false;
            this.txtRecv2.Location = new System.Drawing.Point(12, 230);
            this.txtRecv2.MaxLength = 1024;
            this.txtRecv2.Name = "txtRecv2";
            this.txtRecv2.Size = new System.Drawing.Size(322, 19);
            this.txtRecv2.TabIndex = 15;
            // 
            // txtRecv3
            // 
            this.txtRecv3.Enabled = false;
            this.txtRecv3.Location = new System.Drawing.Point(12, 249);
            this.txtRecv3.MaxLength = 1024;
            this.txtRecv3.Name = "txtRecv3";
            this.txtRecv3.Size = new System.Drawing.Size(322, 19);
            this.txtRecv3.TabIndex = 16;
            // 
            // txtRecv4
            // 
            this.txtRecv4.Enabled = false;
            this.txtRecv4.Location = new System.Drawing.Point(12, 268);
            this.txtRecv4.MaxLength = 1024;
            this.txtRecv4.Name = "txtRecv4";
            this.txtRecv4.Size = new System.Drawing.Size(322, 19);
            this.txtRecv4.TabIndex = 17;
            // 
            // txtRecv5
            // 
            this.txtRecv5.Enabled = false;
            this.txtRecv5.Location = new System.Drawing.Point(12, 287);
            this.txtRecv5.MaxLength = 1024;
            this.txtRecv5.Name = "txtRecv5";
            this.txtRecv5.Size = new System.Drawing.Size(322, 19);
            this.txtRecv5.TabIndex = 18;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(438, 321);
            this.Controls.Add(this.txtRecv5);
            this.Controls.Add(this.txtRecv4);
            this.Controls.Add(this.txtRecv3);
            this.Controls.Add(this.txtRecv2);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.lblRecvOK);
            this.Controls.Add(this.lblSendOK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblOpen);
            this.Controls.Add(this.btnEnd);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnRecv);
            this.Controls.Add(this.txtRecv1);
            this.Controls.Add(this.txtSend);
            this.Controls.Add(this.btnSend);
            this.Name = "FrmMain";
            this.Text = "Hi-Net 簡易テストプログラム";
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

    /// <summary>
    /// The form calls initial, bscopen, chclose, bscsend, sendck and hrecv. Byte buffers are
    /// declared ref byte and passed as ref buffer[0], which hands over the address of the first
    /// element. The array must be large enough for what the library reads or writes, such as the
    /// 1024 bytes btnRecv_Click gives hrecv.
    /// </summary>
    class HI32NT  // Hi-Netライブラリ取り込みクラス
    {
        // *** 初期化 ***
        [DllImport("HI-NET32USB.dll")]
        public static extern short initial(short CH);

        // *** 基本設定 ***
        [DllImport("HI-NET32USB.dll")]
        public static extern short bsizeset(short CH, short Bsiz);

        [DllImport("HI-NET32USB.dll")]
        public static extern short padset(short CH, short Lpad, short Lpadl, short Tpad, short Tpadl);

        [DllImport("HI-NET32USB.dll")]
        public static extern short syncset(short CH, short Synccd, short Synccdl);

        [DllImport("HI-NET32USB.dll")]
        public static extern short timeset(short CH, short Tm1, short Tm2, short Tm3, short Tm4, short Tm5);

        [DllImport("HI-NET32USB.dll")]
        public static extern short retryset(short CH, short R1, short R2, short R3, short R4, short R5);

        /// <summary>
        /// String parameters use DllImport's default ANSI marshaling.
        /// </summary>
        [DllImport("HI-NET32USB.dll")]
        public static extern short verget(short CH, ref string Ver);

        // *** 回線制御 ***
        [DllImport("HI-NET32USB.dll")]
        public static extern short bscopen(short CH, ref string ID1, ref string ID2, short MODE, short PROT, short BPS);

        [DllImport("HI-NET32USB.dll")]
        public static extern short nec2open(short CH, short PROT, short BPS, string ISAUA, short MODE);

        [DllImport("HI-NET32USB.dll")]
        public static extern short nec3open(short CH, short PROT, short BPS, short sa, ref int OUA, ref int IUA, short MODE);

        /// <summary>
        /// Also called by btnEnd_Click, which ignores the result.
        /// </summary>
        [DllImport("HI-NET32USB.dll")]
        public static extern short chclose(short CH);

        // *** 電話制御 ***
        [DllImport("HI-NET32USB.dll")]
        public static extern short telon(short CH, ref string DIAL, short TM);

        [DllImport("HI-NET32USB.dll")]
        public static extern short mtelon(short CH);

        [DllImport("HI-NET32USB.dll")]
        public static extern short teloff(short CH);

        [DllImport("HI-NET32USB.dll")]
        public static extern short rdtck(short CH);

        // *** 受信 ***
        [DllImport("HI-NET32USB.dll")]
        public static extern short hrecv(short CH, ref byte DAT);

        [DllImport("HI-NET32USB.dll")]
        public static extern short hrecvx(short CH, ref int DAT);

        // *** 送信 ***
        [DllImport("HI-NET32USB.dll")]
        public static extern short nec2send(short CH, ref byte DAT, short LENG, short OSA, short OUA, short Em);

        [DllImport("HI-NET32USB.dll")]
        public static extern short nec3send(short CH, ref byte DAT, short LENG, short OUA, short Em);

        /// <summary>
        /// FrmMain passes the encoded byte count as LENG and 0 as Em.
        /// </summary>
        [DllImport("HI-NET32USB.dll")]
        public static extern short bscsend(short CH, ref byte DAT, short LENG, short Em);

        /// <summary>
        /// btnSend_Click polls this after bscsend until it returns a value other than 1.
        /// </summary>
        [DllImport("HI-NET32USB.dll")]
        public static extern short sendck(short CH);
        // *** バッファ制御 ***
        [DllImport("HI-NET32USB.dll")]
        public static extern short rbfclr(short CH);
        [DllImport("HI-NET32USB.dll")]
        public static extern short sbfclr(short CH);

        // *** ポール ***
        [DllImport("HI-NET32USB.dll")]
        public static extern short pollon(short CH, short IUA);
        [DllImport("HI-NET32USB.dll")]
        public static extern short polloff(short CH, short IUA);
        [DllImport("HI-NET32USB.dll")]
        public static extern short pollstat(short CH, short IUA);

        // *** その他 ***
        [DllImport("HI-NET32USB.dll")]
        public static extern short ridget(short CH, ref string ID);
    }
}
