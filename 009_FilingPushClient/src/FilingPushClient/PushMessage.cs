/*
 * Holds one push frame as a task code and a text, and converts it to and from strings and bytes.
 * BasePushClient passes each received body to Set. GetString and GetBytes build the sending form:
 * a colon, the code right-aligned in three characters, a colon, then the text.
 */
using Cutie;
using System;
using System.Text;

namespace FilingPushClient
{
    /// <summary>
    /// Java プッシュ通知サーバーからのデータを受信する為の文字列変換
    /// </summary>
    public class PushMessage
    {
        /// <summary>
        /// タスクコード：0_ ホストの死活監視 ( サーバからクライアントへ送信される。 )
        /// </summary>
        public const int TASKCODE_HEARTBEAT = 0;

        /// <summary>
        /// タスクコード：1 通常のメッセージプッシュ通知 ( サーバ・クライアント ⇔ クライアント双方向 )
        /// </summary>
        public const int TASKCODE_MESSAGE = 1;

        /// <summary>
        /// タスクコード:2_ 認証結果 ( [成否]:[認証情報] )
        /// </summary>
        public const int TASKCODE_AUTH_RESULT = 2;

        /// <summary>
        /// サーバから受信したメッセージ
        /// </summary>
        public string message;

        /// <summary>
        /// メッセージ種別
        /// </summary>
        public int taskCode = TASKCODE_MESSAGE;

        /// <summary>
        /// 空のメッセージを生成。
        /// </summary>
        public PushMessage() { }
        /// <summary>
        /// メッセージを指定して生成。
        /// </summary>
        /// <param name="message">メッセージ</param>
        public PushMessage(string message)
        {
            this.message = message;
        }
        /// <summary>
        /// メッセージとメッセージ種別を指定して生成。
        /// </summary>
        /// <param name="taskCode">メッセージ種別</param>
        /// <param name="message">メッセージ</param>
        public PushMessage(int taskCode, string message)
        {
            this.taskCode = taskCode;
            this.message = message;
        }

        /// <summary>
        /// [サイズ部4桁]-[:]_-[3桁]-[:]-[データ部]の文字列
        /// </summary>
        public string GetString()
        {
            // Task code 1 with message "hi" gives ":  1:hi", which is 7 UTF-8 bytes, so the result
            // is "   7:  1:hi". The count is in bytes, and the prefix stays four characters wide
            // only up to 9999.
            string tmp = string.Format(":{0,3}:{1}", taskCode, message);
            try
            {
                byte[] tmpb = System.Text.Encoding.UTF8.GetBytes(tmp);
                return string.Format("{0,4}{1}", tmpb.Length, System.Text.Encoding.UTF8.GetString(tmpb));
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// :[3桁]:[データ部]バイト配列
        /// </summary>
        public byte[] GetBytes()
        {
            // The array length is the number that GetString puts in its prefix.
            string tmp = string.Format(":{0,3}:{1}", taskCode, message);
            try
            {
                return System.Text.Encoding.UTF8.GetBytes(tmp);
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// プッシュ通知の文字列を設定。
        /// </summary>
        /// <param name="_line">プッシュ通知文字列</param>
        public void Set(string _line)
        {
            // Drops the first character without checking it, then splits at the next colon, so
            // colons inside the text stay in message. With no colon, neither field changes. A code
            // that does not parse leaves taskCode unchanged, but message is still replaced.
            string line = _line.Substring(1);
            int idx = line.IndexOf(':');
            if (idx != -1)
            {
                string mode = line.Substring(0, idx);
                message = line.Substring(idx + 1);
                try
                {
                    taskCode = Int32.Parse(mode);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Counts the code and text without the leading colon, so "  1:hi" gives 6, one less than
        /// GetBytes().Length.
        /// </summary>
        public int Size()
        {
            string tmp = string.Format("{0,3}:{1}", taskCode, message);
            try
            {
                return System.Text.Encoding.UTF8.GetBytes(tmp).Length;
            }
            catch (Exception)
            {
            }
            return 0;
        }
    }
}
