/*
 * Times a block of work with a Stopwatch started in the constructor, and writes "text : N ms" to
 * Trace when it stops if N is at least the threshold. Disposing it, as at the end of a using
 * block, calls Stop. Stop logs only while the watch is running, so a second Stop or Dispose writes
 * nothing, and an undisposed instance is stopped from its finalizer.
 */
using System;
using System.Diagnostics;

namespace Days.LrdUtility
{
    /// <summary>
    /// 処理時間をStopwatchで計測するクラス
    /// </summary>
    public class LrdStopWatch : IDisposable
    {
        private Stopwatch sw;     // 時間計測用Stopwatchインスタンス
        private string strOutput;  // 付加情報出力用文字列
        private long Threshold;    // しきい値
        private bool disposed;    // Disposeメソッドを既に呼んでいるかどうか

                                  // コンストラクタ
                                  // 引数：付加情報表示用文字列
        public LrdStopWatch(string text, long border = 0)
        {
            // 付加情報を記憶
            strOutput = text;

            // しきい値を記憶（マイナスならば0を記憶）
            this.Threshold = Math.Max(0L, border);

            // 計測開始
            sw = Stopwatch.StartNew();
        }

        // デストラクタ
        ~LrdStopWatch()
        {
            // Disposeメソッド未実行ならば実行
            Dispose(false);
        }

        // Disposeメソッド
        public void Dispose()
        {
            // Disposeメソッドを実行
            Dispose(true);

            // GC処理に、Disposeメソッド実行済みの通知を行って、デストラクタ呼び出しによるリソース解放処理を避ける
            GC.SuppressFinalize(this);
        }

        // 実質的なDisposeメソッド
        protected virtual void Dispose(bool disposing)
        {
            // Disposeメソッド未実行ならば
            if (!this.disposed)
            {
                // Disposeメソッド実行用のフラグを更新
                disposed = true;
            }

            // Stopwatch停止
            Stop();
        }

        // Stopwatch停止メソッド
        public void Stop()
        {
            // Stopwatch動作中(起動中)ならば
            if (sw.IsRunning == true)
            {
                // Elapsed time is read before stopping. A threshold of 0, the default and the
                // result of any negative value, logs every run, while e.g. 100 drops runs of 99 ms
                // or less.
                long mmsec = sw.ElapsedMilliseconds;    // 計測ミリ秒（Elapsed で初期化）

                sw.Stop();                       // Stopwatch停止

                // しきい値以上ならば付加情報と計測ミリ秒を出力
                if (mmsec >= Threshold)
                {
                    Trace.WriteLine(strOutput + " : " + mmsec + " ms");
                }
            }
        }
    }
}
