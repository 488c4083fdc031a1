/*
 * Writes timestamped lines into one text file per name and day under the plugin's Log folder, and
 * moves oversized files into a HisLog backup folder. WriteLog appends while the day's file is at
 * most 1 MB. Past that, DelBakFile receives the old content plus the new line, and the live file
 * is emptied. DelBakFile keeps at most five backups per file name and grows the newest until it
 * passes 5 MB, then starts another or deletes the oldest. One static mutex serializes the appends
 * and the rollover, and the static log field holds a shared instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
namespace Pms.UserEvent.Model
{
    public class CLog
    {
        /// <summary>
        /// Root for the Log and HisLog folders; every path in this class is built from it with
        /// forward slashes.
        /// </summary>
        public static string CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory + "/Plugins/PMS";

        //日志文件最大值
        static readonly int FILE_LENGTH = 1 * 1024 * 1024;
        //备份日志文件最大值
        static readonly int FILE_BACK_LENGTH = 5 * 1024 * 1024;
        /// <summary>
        /// Highest number of backup files DelBakFile keeps for one log name before it deletes the
        /// oldest.
        /// </summary>
        static readonly int MAX_NUMBER_FILE = 5;
        /// <summary>
        /// 当天日志文件目录
        /// </summary>
        static readonly string strDir = CurrentDirectory + "/Log";
        /// <summary>
        /// 备份日志文件目录
        /// </summary>
        static readonly string strBakDir = CurrentDirectory + "/HisLog";
        /// <summary>
        /// Filled by GetBakFileNum during DelBakFile, which WriteLog calls only while holding the
        /// mutex.
        /// </summary>
        public List<string> mFileList = new List<string>();//存放文件名的List
        /// <summary>
        /// Unnamed, so it orders writers only among threads of this process.
        /// </summary>
        private static Mutex m_MutexSection = new Mutex(); //互斥体
        public static CLog log = new CLog();//单件

        public CLog()
        {
            
        }
        /// <summary>
        /// 外部调用日志写入
        /// </summary>
        /// <param name="uFileName">日志文件名称</param>
        /// <param name="fileContext">日志内容</param>
        public void WriteLog(string uFileName, string fileContext)
        {
            // Appending today's date gives one file per name per day, e.g. name Run becomes Run
            // followed by the yyyy-MM-dd date, stored with .txt.
            uFileName += System.DateTime.Today.ToString("yyyy-MM-dd");
            fileContext = System.DateTime.Now.ToString() + ": " + fileContext;
            //如果目录strDir不存在就建立
            DirectoryInfo di = new DirectoryInfo(strDir);
            if (!di.Exists)
            {
                CreateDir(strDir);
            }
            string strFileName = uFileName + ".txt";
            string strPath = strDir + "/" + strFileName;//取出文件路径
            FileInfo finfo = new FileInfo(strPath);
            // Above 1 MB (1,048,576 bytes), the current contents plus the new line go to a backup
            // and the live file is emptied, so the new line is not kept in the live file.
            if (finfo.Exists && finfo.Length > FILE_LENGTH)//判断文件是否存在，存在就判断是否超出文件规定大小，存在并且超出才进行备份保存文件操作
            {
                m_MutexSection.WaitOne();//对当前线程开启互斥体中断 
                DirectoryInfo di2 = new DirectoryInfo(strBakDir);
                if (!di2.Exists)
                {
                    CreateDir(strBakDir);
                }
                try
                {
                    string strTemp = File.ReadAllText(strPath);
                    // Added with no line break, unlike the WriteLine used for ordinary writes.
                    strTemp += fileContext;

                    DelBakFile(MAX_NUMBER_FILE, uFileName, strTemp);//存储备份文件
                    // Emptied only after the backup step returns; if the backup throws, the catch
                    // skips this and the live file keeps its content.
                    File.WriteAllText(strPath, "");//清空之前的文件

                }
                catch (System.Exception rr)
                {
                    System.Console.Write(rr.ToString());
                }
                // Also reached after the catch, so a failed rollover still frees the mutex.
                m_MutexSection.ReleaseMutex(); //将当前线程位置释放
            }
            else//文件不存在或文件未超出大小进行文件写入操作
            {
                try
                {
                    if (!finfo.Exists)
                    {
                        CreateMyFile(uFileName, fileContext);
                    }
                    else
                    {
                        AppendMyText(uFileName, fileContext);
                    }

                }
                catch (System.Exception rr)
                {
                    System.Console.Write(rr.ToString());
                }
            }
        }
        /// <summary>
        /// 创建日志
        /// </summary>
        /// <param name="uFileName"></param>
        /// <param name="fileContext"></param>
        void CreateMyFile(string uFileName, string fileContext)
        {
            // If AppendText throws, the mutex is never released. AppendText keeps what another
            // thread wrote to the new file first.
            m_MutexSection.WaitOne();//对当前线程开启互斥体中断 

            FileInfo finfo = new FileInfo(strDir + "/" + uFileName + ".txt");
            StreamWriter wf = finfo.AppendText();
            wf.WriteLine(fileContext);
            wf.Close();
            m_MutexSection.ReleaseMutex(); //将当前线程位置释放
        }
        /// <summary>
        /// 打开存在日志文件进行写入
        /// </summary>
        /// <param name="uFileName"></param>
        /// <param name="fileContext"></param>
        void AppendMyText(string uFileName, string fileContext)
        {
            // The try keeps a failed append from skipping the release below.
            m_MutexSection.WaitOne();//对当前线程开启互斥体中断 
            try
            {
                FileInfo finfo = new FileInfo(strDir + "/" + uFileName + ".txt");
                StreamWriter wr = finfo.AppendText();
                wr.WriteLine(fileContext);
                wr.Close();
            }
            catch (System.Exception tr)
            {
                System.Console.Write(tr.ToString());
            }
            m_MutexSection.ReleaseMutex(); //将当前线程位置释放
        }
        /// <summary>
        /// 获取系统时间
        /// </summary>
        /// <returns></returns>
        string GetSysTime()
        {
            // Builds a 14-digit yyyyMMddHHmmss stamp by giving each part below 10 a leading zero,
            // e.g. 9:05:03 ends in 090503; the fixed width makes name order match time order.
            string strDate = "";
            strDate = DateTime.Now.Year.ToString();
            if (DateTime.Now.Month < 10)
            {
                strDate += "0" + DateTime.Now.Month.ToString();
            }
            else
            {
                strDate += DateTime.Now.Month.ToString();
            }

            if (DateTime.Now.Day < 10)
            {
                strDate += "0" + DateTime.Now.Day.ToString();
            }
            else
            {
                strDate += DateTime.Now.Day.ToString();
            }

            if (DateTime.Now.Hour < 10)
            {
                strDate += "0" + DateTime.Now.Hour.ToString();
            }
            else
            {
                strDate += DateTime.Now.Hour.ToString();
            }

            if (DateTime.Now.Minute < 10)
            {
                strDate += "0" + DateTime.Now.Minute.ToString();
            }
            else
            {
                strDate += DateTime.Now.Minute.ToString();
            }

            if (DateTime.Now.Second < 10)
            {
                strDate += "0" + DateTime.Now.Second.ToString();
            }
            else
            {
                strDate += DateTime.Now.Second.ToString();
            }

            return strDate;

        }
        /// <summary>
        /// 创建文件目录
        /// </summary>
        /// <param name="directory"></param>
        void CreateDir(string directory)
        {
            DirectoryInfo fileInfo = new DirectoryInfo(directory);
            // Create also makes missing parent folders and does nothing when the folder already
            // exists.
            fileInfo.Create();                                 
        }
        /// <summary>
        /// 将日志文件保存，根据要求删除 前面日志文件
        /// </summary>
        /// <param name="n"></param>
        /// <param name="ID"></param>
        /// <param name="strText"></param>
        void DelBakFile(int n, string ID, string strText)
        {
            // Cleared before GetBakFileNum refills it, so each call, the recursive one included,
            // sees only the current backups.
            mFileList.Clear();
            string strBakName = strBakDir + "/";
            int filenum = GetBakFileNum(ID);
            // Backup names begin with the fixed-width stamp, so after sorting, index 0 is the
            // oldest and filenum - 1 is the newest.
            mFileList.Sort();
            // At the limit, the text is appended to the newest backup while that file is at most 5
            // MB (5,242,880 bytes); otherwise the oldest is deleted and the method runs again on a
            // fresh scan.
            if (filenum >= n)
            {
                string backfile = strBakName + mFileList[filenum - 1];
                FileInfo finfo = new FileInfo(backfile);
                if (finfo.Length > FILE_BACK_LENGTH)
                {
                    strBakName += mFileList[0];
                    FileInfo finfotemp = new FileInfo(strBakName);
                    finfotemp.Delete();
                    // Each recursion deletes one file and rescans, so it ends once the count is
                    // below n, leaving room for the new backup.
                    DelBakFile(n, ID, strText);
                }
                else
                {
                    strBakName += mFileList[filenum - 1];
                    File.AppendAllText(strBakName, strText);
                }
            }
            else//如果备份的日志文件数没有达到最大的日志文件数，就不删除日志备份文件
            {
                // With no backup yet for this name, a file named stamp_ID_.txt is created with the
                // text; GetBakFileNum finds it by the underscores around ID.
                if (filenum == 0)
                {
                    string TempBak = strBakDir + "/";
                    TempBak += GetSysTime();
                    TempBak += "_" + ID;
                    TempBak += "_";
                    TempBak += ".txt";
                    FileInfo finfotemp = new FileInfo(TempBak);
                    StreamWriter wr = finfotemp.CreateText();
                    wr.Write(strText);
                    wr.Close();
                }
                else if (filenum > 0 && filenum < n)
                {
                    string backfile = strBakName + mFileList[filenum - 1];
                    FileInfo finfo = new FileInfo(backfile);
                    if (finfo.Length > FILE_BACK_LENGTH)
                    {
                        string TempBak = strBakDir + "/";
                        TempBak += GetSysTime();
                        TempBak += "_" + ID;
                        TempBak += "_";
                        TempBak += ".txt";
                        FileInfo finfotemp = new FileInfo(TempBak);
                        StreamWriter wr = finfotemp.CreateText();
                        wr.Write(strText);
                        wr.Close();
                    }
                    else
                    {
                        File.AppendAllText(backfile, strText);
                    }
                }
            }
        }
        /// <summary>
        /// Counts the .txt files in HisLog whose names contain _ID_ and adds each name to
        /// mFileList; the folder must exist, and WriteLog creates it before rollover.
        /// </summary>
        int GetBakFileNum(string ID)
        {
            int fileNum = 0;
            DirectoryInfo dirInfo = new DirectoryInfo(strBakDir);
            string strID = "_" + ID + "_";
            foreach (FileSystemInfo fInfo in dirInfo.GetFileSystemInfos())
            {
                if (fInfo is FileInfo)
                {
                    if (fInfo.Extension == ".txt")
                    {
                        if (fInfo.Name.Contains(strID))
                        {
                            mFileList.Add(fInfo.Name);
                            fileNum++;
                        }
                    }
                }
            }
            return fileNum;
        }

    }
}
