/*
 * Tests FormSeiK by reading its private controls through reflection and driving it as a user
 * would: show the form, drop files on listBox1 and click btnGO. Each test gets its own temporary
 * folder, so its source files and the .lst files written beside them stay apart from other tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SP2Mic.Tests {
    public class FormSeiKTests {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "SP2MicTests", Guid.NewGuid().ToString("N"));

        public FormSeiKTests() {
            Directory.CreateDirectory(_dir);
        }

        private static T Field<T>(FormSeiK form, string name) {
            return (T)typeof(FormSeiK).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static FormSeiK Open() {
            FormSeiK form = new FormSeiK();
            form.Show();
            return form;
        }

        // リストボックスへファイルをドロップする
        private static void Drop(FormSeiK form, params string[] paths) {
            DataObject data = new DataObject(DataFormats.FileDrop, paths);
            DragEventArgs e = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy);
            // OnDragDrop is protected, so it is invoked by reflection on listBox1; this raises the
            // DragDrop event without a real drag.
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Field<ListBox>(form, "listBox1"), new object[] { e });
        }

        private string Write(string name, params string[] lines) {
            string path = Path.Combine(_dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        // 対象ファイルをドロップして「実行」をクリックする
        private static FormSeiK Run(string path) {
            FormSeiK form = Open();
            Drop(form, path);
            // PerformClick raises Click only on an enabled button, so this relies on the drop
            // having accepted the file.
            Field<Button>(form, "btnGO").PerformClick();
            return form;
        }

        private string[] Lst(string name) {
            return File.ReadAllLines(Path.Combine(_dir, name));
        }

        [Fact]
        public void StartFillsLabelsWithEmptyListAndDisabledButton() {
            using (FormSeiK form = Open()) {
                Assert.Contains("拡張子TXTのみ", Field<Label>(form, "lblConf1").Text);
                Assert.Contains("拡張子がlst", Field<Label>(form, "lblConf2").Text);
                Assert.Empty(Field<ListBox>(form, "listBox1").Items);
                Assert.False(Field<Button>(form, "btnGO").Enabled);
            }
        }

        [Fact]
        public void DropTakesFirstTxtInAnyCase() {
            using (FormSeiK form = Open()) {
                Drop(form, Write("a.csv"), Write("b.TXT"), Write("c.txt"));
                // Of a.csv, b.TXT and c.txt, only b.TXT is listed, by name alone: the extension
                // check ignores case and only the first match is kept.
                Assert.Equal(new object[] { "b.TXT" }, Field<ListBox>(form, "listBox1").Items.Cast<object>());
                Assert.True(Field<Button>(form, "btnGO").Enabled);
            }
        }

        [Fact]
        public void DropWithoutTxtChangesNothing() {
            using (FormSeiK form = Open()) {
                Drop(form, Write("a.csv"));
                Assert.Empty(Field<ListBox>(form, "listBox1").Items);
                Assert.False(Field<Button>(form, "btnGO").Enabled);
            }
        }

        [Fact]
        public void RunWritesLstBesideSourceAndCloses() {
            // The http line is skipped and the query string is cut from the rtsp address; the
            // output name is the source's with .lst.
            FormSeiK form = Run(Write("list.txt", "http://host/page.html", "rtsp://host/a.wma?t=1"));
            Assert.Equal(new[] { "rtsp://host/a.wma" }, Lst("list.lst"));
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void RunKeepsEachRtspWmaAddressOnce() {
            // Lines are trimmed; a bare "rtsp", .asf and mms lines are skipped; scheme and
            // extension match in any case while the original case is kept; same.wma appears once
            // because duplicates are compared after the query is removed.
            Run(Write("list.txt",
                "RTSP://host/upper.wma",
                "rtsp",
                "rtsp://host/EXT.WMA?x=1",
                "rtsp://host/none.asf",
                "rtsp://host/same.wma?a=1",
                "  rtsp://host/same.wma?a=2  ",
                "mms://host/other.wma"));
            Assert.Equal(new[] { "RTSP://host/upper.wma", "rtsp://host/EXT.WMA", "rtsp://host/same.wma" }, Lst("list.lst"));
        }

        [Fact]
        public void RunNumbersPastExistingLst() {
            // With list.lst and list1.lst already present, output goes to list2.lst and the old
            // files stay unchanged.
            Write("list.lst", "old");
            Write("list1.lst", "old");
            Run(Write("list.txt", "rtsp://host/a.wma"));
            Assert.Equal(new[] { "rtsp://host/a.wma" }, Lst("list2.lst"));
            Assert.Equal(new[] { "old" }, Lst("list.lst"));
        }
    }
}
