/*
 * Turns a dropped .txt file into a .lst file of unique RTSP URLs. A drop stores the file's full
 * path in _targetFile and enables the run button. A click then picks a free .lst name in the same
 * folder and reads the file line by line. It keeps lines that begin with "rtsp:" and cuts each one
 * just after its ".wma". It writes each distinct result once, in first-seen order, and then closes
 * the form.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace SP2Mic {
    /// <summary>
    /// URLSnooperが出力したファイルから、不要部を取りのぞく。
    /// </summary>
    public class FormSeiK : System.Windows.Forms.Form {
        private System.Windows.Forms.Label lblConf1;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Button btnGO;
        private System.Windows.Forms.Label lblConf2;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Stays empty until a drop sets it; btnGO is disabled at start, so btnGO_Click only runs
        /// after a .txt has been accepted.
        /// </summary>
        private string _targetFile = "";
        /// <summary>
        /// 必要な後処理を定義するコンポーネント変数。
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        public FormSeiK() {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();
        }


        #region Windows フォーム デザイナで生成されたコード 
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.lblConf1 = new System.Windows.Forms.Label();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.btnGO = new System.Windows.Forms.Button();
            this.lblConf2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // lblConf1
            //
            this.lblConf1.AutoSize = true;
            this.lblConf1.Location = new System.Drawing.Point(23, 14);
            this.lblConf1.Name = "lblConf1";
            this.lblConf1.Size = new System.Drawing.Size(47, 12);
            this.lblConf1.TabIndex = 0;
            this.lblConf1.Text = "lblConf1";
            //
            // listBox1
            //
            this.listBox1.AllowDrop = true;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.HorizontalScrollbar = true;
            this.listBox1.ItemHeight = 12;
            this.listBox1.Location = new System.Drawing.Point(76, 81);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(154, 16);
            this.listBox1.TabIndex = 1;
            this.listBox1.DragEnter += new System.Windows.Forms.DragEventHandler(this.listBox1_DragEnter);
            this.listBox1.DragDrop += new System.Windows.Forms.DragEventHandler(this.listBox1_DragDrop);
            //
            // btnGO
            //
            this.btnGO.Enabled = false;
            this.btnGO.Location = new System.Drawing.Point(12, 110);
            this.btnGO.Name = "btnGO";
            this.btnGO.Size = new System.Drawing.Size(58, 26);
            this.btnGO.TabIndex = 2;
            this.btnGO.Text = "実行";
            this.btnGO.UseVisualStyleBackColor = true;
            this.btnGO.Click += new System.EventHandler(this.btnGO_Click);
            //
            // lblConf2
            //
            this.lblConf2.AutoSize = true;
            this.lblConf2.Location = new System.Drawing.Point(10, 148);
            this.lblConf2.Name = "lblConf2";
            this.lblConf2.Size = new System.Drawing.Size(47, 12);
            this.lblConf2.TabIndex = 4;
            this.lblConf2.Text = "lblConf2";
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 81);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 12);
            this.label1.TabIndex = 5;
            this.label1.Text = "対象ファイル";
            //
            // FormSeiK
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(242, 223);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblConf2);
            this.Controls.Add(this.btnGO);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.lblConf1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSeiK";
            this.Text = "FormSeiK";
            this.Load += new System.EventHandler(this.FormSeiK_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private void FormSeiK_Load(object sender, EventArgs e) {
            string conf = "URLSnooperが取得したURLリスト(*.txt)の\n不要部分を取り除きます。\n";
            conf += "対象ファイル（拡張子TXTのみ）を下に\nドラッグ＆ドロップします。";
            lblConf1.Text = conf;
            conf = "「実行」をクリックすると、対象ファイルと\n同じフォルダに同名で拡張子がlstの";
            conf += "\nファイルができます。";
            lblConf2.Text = conf;

        }

        /// <summary>
        /// 対象ファイル受付（ドラッグ時）
        /// </summary>
        private void listBox1_DragEnter(object sender, DragEventArgs e) {
            // Every drag is accepted here; the .txt check happens only on drop.
            e.Effect = DragDropEffects.All;
        }

        /// <summary>
        /// 対象ファイル受付
        /// </summary>
        private void listBox1_DragDrop(object sender, DragEventArgs e) {
            String ext = "";
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                // ドラッグされたデータ形式を調べ、識別子"FileDrop"の場合は、
                string[] fnameArr = (string[])e.Data.GetData(DataFormats.FileDrop);
                for (int i = 0; i < fnameArr.Length; i++) {
                    String fname = fnameArr[i];
                    // 拡張子TXTのファイルをlistBox1に追加する
                    ext = Path.GetExtension(fname);
                    // The extension test ignores case, and only the first .txt in one drop is
                    // taken. A later drop replaces _targetFile and adds another list entry, and
                    // the last file dropped is the one processed.
                    if (ext.ToUpper() == ".TXT") {
                        // １ファイルのみ受け付ける
                        _targetFile = fname;
                        fname = Path.GetFileName(fname);
                        listBox1.Items.Add(fname);
                        btnGO.Enabled = true;
                        break;
                    }
                }
            }
        }

        private void btnGO_Click(object sender, EventArgs e) {
            String path = Path.GetDirectoryName(_targetFile);
            String ListName = Path.GetFileNameWithoutExtension(_targetFile);
            // Avoids overwriting an existing list: if "a.lst" exists, the name becomes "a1", then
            // "a2", and so on.
            ListName = chkDbl(ListName, path);
            String outPath = path + "\\" + ListName + ".lst";

            Seikei(outPath);

            Close();
        }

        /// <summary>
        /// 同名のリストファイルが既にある場合は、名前の末尾に番号を付けて
        /// 存在しないリスト名を求める
        /// </summary>
        /// <returns>補正後のリスト名</returns>
        private string chkDbl(String ListName, String Dir) {
            String retStr = ListName;
            String path = Dir + "\\" + retStr + ".lst";
            int i = 0;
            // The counter restarts from the base name each time, so "a12" means "a", "a1" … "a11"
            // all exist.
            while (File.Exists(path)) {
                i++;
                retStr = ListName + i.ToString();
                path = Dir + "\\" + retStr + ".lst";
            }
            return retStr;

        }

        /// <summary>
        /// URLSnooperがアウトプットした対象ファイルから、RTSPのURLを重複なしで抜き出し、
        /// リストファイルに出力する。
        /// </summary>
        /// <param name="listPath">出力リストファイル（.lst）名をフルパスで渡す。</param>
        private bool Seikei(String listPath) {

            Hashtable kekka = new Hashtable();

            //（1）対象ファイルをオープン
            StreamReader fl = new StreamReader(_targetFile);
            string url = "";
            string protocol = "";
            int counter = 0;
            while ((url = fl.ReadLine()) != null) {
                // 行末にCRを残しているときはそれを除く
                url = url.Trim();

                //（2）プロトコルがRTSPの行だけを処理している
                protocol = url.Length >= 5 ? url.Substring(0, 5) : url;
                if (protocol.ToLower() == "rtsp:") {
                    url = cutAfterWma(url);

                    if (url != "") {
                        // Duplicates are checked after trimming at ".wma", so two lines that
                        // differ only after it collapse into one entry; ContainsValue scans every
                        // stored value.
                        if (!kekka.ContainsValue(url)) {
                            // キーは0からの連番で、出力時にこの順で書き出す
                            kekka.Add(counter, url);
                            counter++;
                        }
                    }
                }
            }
            fl.Close();

            StreamWriter sw = new StreamWriter(listPath);
            // Hashtable keeps no order, so reading keys 0 to counter-1 restores first-seen order.
            for (int k = 0; k < counter; k++) {
                sw.WriteLine(kekka[k]);
            }
            sw.Close();

            return true;
        }

        private string cutAfterWma(string line) {
            int i = line.IndexOf(".wma");
            if (i == -1) {
                i = line.ToUpper().IndexOf(".WMA");
            }
            // An empty result tells Seikei to skip lines with no ".wma".
            if (i == -1) return "";

            // ".wma"の4文字分を含める
            i = i + ".WMA".Length;
            return line.Substring(0, i);
        }
    }
}
