/*
 * Holds objects shared across the process in one eagerly created instance, whose indexer locks its
 * dictionary for each read and each write. ImportPageDlg only carries an import folder path, and
 * LrdNative declares the user32 calls that find the foreground window and its process.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// Process-wide store of shared objects by key. A key never set gives null.
    /// </summary>
    public class LrdGlobalData
    {
        private static readonly LrdGlobalData instance = new LrdGlobalData();
        private Dictionary<string, object> data = new Dictionary<string, object>();

        private LrdGlobalData()
        {
        }

        public static LrdGlobalData GetInstance()
        {
            return instance;
        }

        public object this[string key]
        {
            get
            {
                lock (data)
                {
                    object obj;
                    // On a miss TryGetValue leaves obj null, so an unset key reads as null without
                    // throwing.
                    data.TryGetValue(key, out obj);
                    return obj;
                }
            }
            set
            {
                lock (data)
                {
                    // Assigning null keeps the key, but it then reads the same as a key never set.
                    data[key] = value;
                }
            }
        }
    }

    //取り込み設定ページ
    public class ImportPageDlg
    {
        public string strImportFolder = null;    //取り込みフォルダ
    }

    public static class LrdNative
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);
    }
}
