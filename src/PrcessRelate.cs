/*
 * Manages the per-user helper process GvdService and the desktop process Days by name, counting
 * only processes whose owner matches Environment.UserName. Every check uses UserNameFromProcess,
 * which asks WMI for each process's owner. CheckTaskProcessAlive either starts the service and
 * polls until it appears, or asks it to exit by sending a ShutDown SendObject over a WCF named
 * pipe whose address ends in the user name. CehckDeskTopProcessAlive checks for Days and can
 * launch it, and GetActiveProcess maps the foreground window to its Process.
 */
using System;
using System.Diagnostics;
using System.Management;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using System.ServiceModel;

namespace Days.LrdUtility
{
    public class PrcessRelate
    {
        //サービスアプリの生存管理
        public static bool CheckTaskProcessAlive(bool  bStart = true )
        {
            // bStart true starts GvdService if this user has none. It returns true whenever a
            // start was needed, and false when the service was already running. bStart false sends
            // ShutDown to this user's service and returns true only if the message was sent.
            //まずはこれが起動中かどうかを検査しよう
          
            //サービス用のパスを生成
            string servicePath = LrdFileOperation.GetApplicationPath() + @"\GvdService.exe";

            //管理対象のアプリケーション一覧の取得
            Process[] serviceProc = Process.GetProcessesByName("GvdService");

            // A process owned by another user, or one whose owner cannot be read ("UnknownUser"),
            // is not counted.
            bool bService = false;
            string UserStr;
            foreach (var p in serviceProc)
            {
                UserStr = UserNameFromProcess(p);
                if (UserStr == Environment.UserName)
                {
                    bService = true;
                }
            }

            if (bStart)
            {

                if (bService == false)
                {
                    //起動させる
                    if (System.IO.File.Exists(servicePath))
                    {
                        try
                        {
                            // A failed start throws Win32Exception, which is caught below without
                            // retrying.
                            Process.Start(servicePath);

                            // Polls every 200 ms until this user's service appears, for
                            // about 10 seconds at most.
                            for (int i = 0; i < 50; ++i)
                            {
                                System.Threading.Thread.Sleep(200);
                                serviceProc = Process.GetProcessesByName("GvdService");
                                foreach (var p in serviceProc)
                                {
                                    UserStr = UserNameFromProcess(p);
                                    if (UserStr == Environment.UserName)
                                    {
                                        bService = true;
                                        break;
                                    }
                                }
                                // Leaves the polling loop once the service is found; if it never
                                // appears, the loop ends after 50 tries.
                                if (bService)
                                {
                                    break;
                                }
                            }
                        }
                        catch (System.ComponentModel.Win32Exception)
                        {
                        
                        }
                    }
 
                    return true;
                }
            }
            else
            {

                if (bService == true)
                {
                    //メッセージ経由で自殺させるだけ

                    bool bRet = false;

                    // Up to 50 attempts. Each tries to send once, and on failure checks whether
                    // the service process is gone before waiting 100 ms, for about 5 seconds in
                    // all.
                    for (int i = 0; i < 50; ++i)
                    {

                        try
                        {
                            //名前付きパイプを作成する
                            NetNamedPipeBinding cnb = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);

                            //パイプに接続
                            using (var cf = new ChannelFactory<IDaysService>(cnb, "net.pipe://daysservice/sendmessage-" + Environment.UserName))
                            {
                                // The address must match the one the service hosts for this user,
                                // which is built from the same user name.
                                var client = cf.CreateChannel();

                                //自殺させるメッセージをプレゼント
                                var obj = new SendObject();
                                obj.Command = LrdMessage.ShutDown;

                                // Send is one-way, so success only means the message was handed to
                                // the channel, not that the service has exited. The loop breaks at
                                // once without waiting for the process to end.
                                client.Send(obj);

                                bRet = true;
                                break;

                            }
                        }
                        catch (System.ServiceModel.EndpointNotFoundException)
                        {
                            //DO NOTHING
                        }
                        catch (System.ServiceModel.CommunicationObjectFaultedException)
                        {
                            //アプリケーション側の不正
                        }
                        catch (System.TimeoutException)
                        {
                            //これは致命的に違うか無視（放置）
                        }
                        catch (System.ServiceModel.FaultException)
                        {
                            //これは致命的に違うか無視（放置）
                        }

                        //サービスを見てみよう
                        Process[] serviceProc2 = Process.GetProcessesByName("GvdService");
                        bool bexist = false;
                        foreach (var p in serviceProc2)
                        {
                            string userprocess = UserNameFromProcess(p);
                            if (userprocess == Environment.UserName)
                            {
                                //プロセスが存在しているので、サービスが止まるまで時間を掛けよう
                                bexist = true;
                                break;
                            }
                        }

                        // If the process has ended although no send succeeded, the loop stops and
                        // the method returns false.
                        if (bexist == false)
                        {
                            //DBサービスが停止された
                            break;
                        }
                        System.Threading.Thread.Sleep(100);
                    }

                    if (bRet)
                    {
                        return true; //サービス終了成功
                    }
                    else
                    {
                        return false;//サービス終了不正
                    }
                }
                else
                {
                    return false;
                }
            }

            return false;
        }
        //デスクトップアプリの存在チェック
        public static bool CehckDeskTopProcessAlive(bool  bLaunch=false)
        {
            // True if Days runs for this user, or was just started because bLaunch was set. False
            // if it is not running and was not launched, the exe is missing, or the start failed.
            //メインアプリのパスを作る
            string DaysPath =  LrdFileOperation.GetApplicationPath() + @"\Days.exe";

            //プロセス数のカウント
            Process[] DaysProc = Process.GetProcessesByName("Days");

            bool bDays = false;

            //名前でのチェック
            string UserStr;
            foreach (var p in DaysProc)
            {
                UserStr = UserNameFromProcess(p);
                if (UserStr == Environment.UserName)
                {
                    bDays = true;
                }
            }

            //なければ起動する
            if (bDays == false)
            {

                if (System.IO.File.Exists(DaysPath))
                {
                    try
                    {
                        //起動させる
                        if (bLaunch)
                        {
                            Process.Start(DaysPath);
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                    
                    }
                }

                return false;

            }
            else
            {
                //起動している
                return true;
            }
        }
       // ProcessからUserNameを割り出します。
        public static string UserNameFromProcess(Process pro)
        {
            try
            {
                // Queries the Win32_Process row with this id. GetOwner fills the array with the
                // user name and the domain, and only the user name is returned, so it can be
                // compared with Environment.UserName, which also has no domain.
                string wql = "Select * From Win32_Process Where ProcessID = " + pro.Id;
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(wql))
                using (ManagementObjectCollection objs = searcher.Get())
                {
                    foreach (ManagementObject obj in objs)
                    {
                        String[] mObj = new String[2];
                        obj.InvokeMethod("GetOwner", mObj);

                        if (mObj[0] != null)
                            return mObj[0];
                        else
                            return "UnknownUser";
                    }
                }
            }
            catch
            {
                // エラーが起きても、握りつぶします。
            }

            // Reached when the query finds no row, e.g. the process has already exited, or when
            // any step throws.
            return "UnknownUser";
        }
        // アクティブアプリの管理
        public static Process GetActiveProcess()
        {
            IntPtr hwnd = LrdGlobalDataName.LrdNative.GetForegroundWindow();
            int pid;
            LrdGlobalDataName.LrdNative.GetWindowThreadProcessId(hwnd, out pid);
            // GetProcessById throws ArgumentException if the foreground window's process has
            // exited by this point.
            Process p = Process.GetProcessById(pid);
            return p;
        }
    }
}
