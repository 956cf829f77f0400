using System;

namespace SP2Mic
{
    /// <summary>
    /// ClipletListの直下に連なる配列要素、1行分を保持するためのもの。
    /// パラメタファイル内の1行を入力して、種々の情報に分解して保持する。
    /// </summary>
    public class Clip
    {
        /// <summary>
        /// パラメタファイル内の別名
        /// </summary>
        public String name;
        /// <summary>
        /// パラメタファイル内のURL
        /// </summary>
        public String URL;
        /// <summary>
        /// 終端指定文字列。パラメタファイル内の-e--endにあった文字列で
        /// 終端時刻の指定ではない。
        /// </summary>
        public String endString;
        /// <summary>
        /// パラメタファイル内の-s--secondsの後の数値
        /// </summary>
        public int endSecond;
        /// <summary>
        /// パラメタファイル内の-p--protectの後の値
        /// </summary>
        public bool protect;

        /// <summary>
        /// Metadata fields kept as strings; every one of them, the track number included, is held
        /// as text.
        /// </summary>
        public String INAM;//*タイトル
        public String TRACK;//*トラック番号
        public String IART;//*アーチスト
        public String IPRD;//*作品名（アルバム名）
        public String ICMT;//*コメント
        public String ICRD;//*作成年
        public String IGNR;//*ジャンル
        public String ICOP;//*著作権
        public String IURL1;//*URL（製作者データ）
        public String IURL2;//*URL（製作者データ）
    }
}
