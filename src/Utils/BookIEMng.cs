/*
 * Imports and exports textbook packages on one BackgroundWorker, so the caller's thread is not
 * blocked. ImportAsync or ExportAsync sets the shared isImport flag and starts the worker.
 * BgWorker_DoWork then runs Import for each package path, or Export for each Book, and
 * BookIECompleted fires once the whole batch ends. An export writes the book's database rows as
 * JSON into the book folder and zips that folder. An import reads an encrypted book id header,
 * unpacks the zip into the download folder and inserts the JSON rows again, reassigned to the
 * current user; results come back through IEStatus and BookId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using DigiBook.Bussiness;
using DigiBook.Entity;
using Util;
using Util.DB;
using Util.DB.Entity;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using NLog;

namespace DigiBook.Utils
{
    /// <summary>
    /// 导入导出教材工具类
    /// 支持异步调用
    /// </summary>
    public class BookIEMng
    {
        public static Logger logger = LogManager.GetLogger("ImportExportUtil");

        /// <summary>
        /// Import and Export assign only the failure codes. A run that never fails leaves IEStatus
        /// as it was (null for a fresh instance), and IEStatusText shows that as success.
        /// </summary>
        public const string IE_STATUS_OK = "OK";
        public const string IE_STATUS_BOOK_EXISTS = "EXISTS";
        public const string IE_STATUS_BOOK_EXCEPTION = "EXCEPTION";
        public const string IE_STATUS_SECRET_ERROR = "SECRET_ERROR";
        public const string IE_STATUS_SRC_NOT_EXISTS = "NOT_EXISTS";
        public const string IE_STATUS_DB_ERROR = "DB_ERROR";

        private static readonly string _localResDir = "local_res";

        //导入/导出状态
        public string IEStatus { get; set; }

        public delegate void BookIECompletedDelegate(object sender);
        /// <summary>
        /// Raised once per ImportAsync or ExportAsync call, after every file or book in the batch
        /// has been handled. The sender is this manager, so handlers read IEStatus, IEStatusText
        /// and BookId from it.
        /// </summary>
        public event BookIECompletedDelegate BookIECompleted;

        //导入的书本Id
        public string BookId { get; set; }

        /// <summary>
        /// The exception and success texts depend on isImport, so this reflects the last batch
        /// started. Any status not listed here, including null and OK, falls through to the success
        /// text.
        /// </summary>
        public string IEStatusText
        {
            get
            {
                if (IEStatus == IE_STATUS_BOOK_EXISTS)
                {
                    return "教材已存在";
                }
                else if (IEStatus == IE_STATUS_BOOK_EXCEPTION)
                {
                    if (!isImport)
                        return "导出教材异常";
                    else
                        return "导入教材异常";
                }
                else if (IEStatus == IE_STATUS_SECRET_ERROR)
                {
                    return "教材相关信息错误";
                }
                else if (IEStatus == IE_STATUS_SRC_NOT_EXISTS)
                {
                    return "源文件不存在";
                }
                else if (IEStatus == IE_STATUS_DB_ERROR)
                {
                    return "数据库操作异常";
                }
                else
                {
                    if (!isImport)
                        return "导出教材成功";
                    else
                        return "导入教材成功";
                }
            }
        }

        //备份文件名称
        private string bname = "book.json";
        /// <summary>
        /// These names and bname are used by both ExportDBData and ImportDBData, so the files
        /// written into a package match the ones read back.
        /// </summary>
        private string csname = "chapters.json";
        private string ucsname = "user_chapters.json";
        private string ubsname = "user_books.json";

        //导出书本时获得的书本版本
        private string bookVersion = "";

        private string bookName = "";

        //执行导入/导出后台线程
        private bool isImport = true;
        /// <summary>
        /// One worker and the isImport flag serve both directions. RunWorkerAsync throws
        /// InvalidOperationException while a batch is still running, so an instance handles one
        /// batch at a time.
        /// </summary>
        private BackgroundWorker bgWorker = new BackgroundWorker();

        public BookIEMng()
        {
            bgWorker.WorkerReportsProgress = true;
            bgWorker.WorkerSupportsCancellation = true;
            bgWorker.DoWork += new DoWorkEventHandler(BgWorker_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BgWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// BackgroundWorker runs this on the synchronization context that started the worker, so UI
        /// handlers can touch controls. It fires even when DoWork returned early on bad arguments.
        /// </summary>
        private void BgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (BookIECompleted != null)
                BookIECompleted(this);
        }

        /// <summary>
        /// Runs on a pool thread, and isImport decides how e.Argument is read. A wrong or empty
        /// argument ends the batch without work or status change. Items are handled in order, and
        /// each one writes IEStatus or BookId only when it sets them, so after a batch they hold
        /// the last value assigned.
        /// </summary>
        private void BgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (isImport)
            {
                string[] fileNames = e.Argument as string[];
                if (fileNames == null)
                    return;
                foreach (var fileName in fileNames)
                    Import(fileName);
            }
            else
            {
                var exportArgs = e.Argument as Dictionary<string, object>;
                if (exportArgs == null)
                    return;

                List<Book> bsies = exportArgs["bsies"] as List<Book>;
                string destDir = exportArgs["destDir"] as string;
                if (bsies == null || string.IsNullOrEmpty(destDir))
                    return;
                foreach (var bsi in bsies)
                {
                    Export(bsi, destDir);
                }
            }
        }

        /// <summary>
        /// The mode is set before starting because DoWork reads isImport on the worker thread.
        /// </summary>
        public void ImportAsync(string[] sourceZipFiles)
        {
            this.isImport = true;
            this.bgWorker.RunWorkerAsync(sourceZipFiles);
        }

        /// <summary>
        /// RunWorkerAsync carries a single object, so both arguments travel in one dictionary under
        /// the keys DoWork reads.
        /// </summary>
        public void ExportAsync(List<Book> bsies, string destDir)
        {
            isImport = false;
            var exportArgs = new Dictionary<string, object>();
            exportArgs["bsies"] = bsies;
            exportArgs["destDir"] = destDir;
            this.bgWorker.RunWorkerAsync(exportArgs);
        }

        /// <summary>
        /// Reads a 4-byte length, then that many bytes of UTF-8 text that Encryption.Decrypt turns
        /// into the book id, and passes the same stream on for the zip data. A missing file sets
        /// NOT_EXISTS, an empty id sets SECRET_ERROR and any exception sets EXCEPTION. BookId
        /// changes only when unpacking and insertion both succeed.
        /// </summary>
        private void Import(string sourceZipFile)
        {
            string msg = "";
            string unzipDir = "";
            try
            {
                if (!File.Exists(sourceZipFile))
                {
                    IEStatus = IE_STATUS_SRC_NOT_EXISTS;
                    logger.Error(sourceZipFile + " does not exist");
                    return;
                }

                using (FileStream fs = File.OpenRead(sourceZipFile))
                {

                    //读取文件头，获取包含加密信息的书本Id
                    byte[] fbuf = new byte[4];
                    // BitConverter uses the machine's byte order. For example, bytes 24 00 00 00
                    // on a little-endian machine give 36, so the next 36 bytes are read as the
                    // encrypted id.
                    fs.Read(fbuf, 0, 4);

                    byte[] bsBuf = new byte[BitConverter.ToInt32(fbuf, 0)];
                    fs.Read(bsBuf, 0, bsBuf.Length);

                    string bookId = Encryption.Decrypt(Encoding.UTF8.GetString(bsBuf));
                    if (String.IsNullOrEmpty(bookId))
                    {
                        IEStatus = IE_STATUS_SECRET_ERROR;
                        logger.Error("book_id of " + sourceZipFile + " is empty");
                        return;
                    }

                    //最新的书本信息和用户与书本的关系
                    if (DBEngine.BookDao.Exist(bookId, out msg))
                    {
                        // If the book row exists and is already linked to this user, nothing is
                        // unpacked and the status is EXISTS. If the book exists but is not linked,
                        // UnzipAndAddData deletes the old book and chapter rows before inserting
                        // again.
                        if (DBEngine.UserBookDao.Exist(DigiContext.CurrentUser.Uuid, bookId, out msg))
                        {
                            IEStatus = IE_STATUS_BOOK_EXISTS;
                            return;
                        }
                        if (UnzipAndAddData(fs, bookId, true))
                            this.BookId = bookId;
                    }
                    else
                    {
                        if (UnzipAndAddData(fs, bookId, false))
                            this.BookId = bookId;
                    }
                }
            }
            catch (Exception ex)
            {
                IEStatus = IE_STATUS_BOOK_EXCEPTION;
                logger.Error(ex);
            }

            finally
            {
                if (Directory.Exists(unzipDir))
                    Directory.Delete(unzipDir, true);
            }
        }

        /// <summary>
        /// Order matters: the book folder must exist, an old package of the same name is removed,
        /// ExportDBData writes fresh JSON into the folder, and only then is the folder zipped. A
        /// missing version sets EXCEPTION, and a failed database step sets DB_ERROR.
        /// </summary>
        private void Export(Book bsi, string destDir)
        {
            try
            {
                if (bsi != null)
                {
                    bookName = bsi.BookName;
                    bookVersion = bsi.IssueVersion;
                }
                if (string.IsNullOrEmpty(bookVersion))
                {
                    IEStatus = IE_STATUS_BOOK_EXCEPTION;
                    return;
                }

                if (string.IsNullOrEmpty(destDir))
                {
                    IEStatus = IE_STATUS_SRC_NOT_EXISTS;
                    return;
                }

                string bookId = bsi.Uuid;
                string path = GetBookDir(bookId);
                if (!System.IO.Directory.Exists(path))
                {
                    IEStatus = IE_STATUS_SRC_NOT_EXISTS;
                    logger.Error("书本目录" + path + "不存在");
                    return;
                }

                // Example: destDir C:\out and BookName Math give C:\out\Math.gepbook.
                string zipOutputStr = destDir + @"\" + bsi.BookName + ".gepbook";
                if (System.IO.File.Exists(zipOutputStr))
                {
                    System.IO.File.Delete(zipOutputStr);
                }

                if (!ExportDBData(path, bsi.Uuid))
                {
                    IEStatus = IE_STATUS_DB_ERROR;
                    return;
                }

                BookZipHelper.BookFolder = path;
                BookZipHelper.BookId = bsi.Uuid;
                BookZipHelper.Username = DigiContext.CurrentUser.UserName;
                BookZipHelper.ZipFileDirectory(zipOutputStr);
            }

            catch (Exception ex)
            {
                IEStatus = IE_STATUS_BOOK_EXCEPTION;
                logger.Error(ex);
            }
        }

        //将教材压缩包解压并将其中的数据插入数据库
        private bool UnzipAndAddData(FileStream fs, string bookId, bool bookExists)
        {
            // Files go to BookDownloadDir/<bookId>, which is created if absent. Files already
            // there are replaced entry by entry.
            string outPutDir = DigiContext.BookDownloadDir + @"/" + bookId;
            if (!Directory.Exists(outPutDir))
            {
                Directory.CreateDirectory(outPutDir);
            }
            string msg = "";
            string wholePath;
            string path = outPutDir;
            string unzipPassword = BookZipHelper.GetBookZipPassword(bookId);
            using (ZipFile zipFile = new ZipFile(fs))
            {
                zipFile.Password = unzipPassword;
                // Each entry has its own try, so a bad entry is logged and skipped while the rest
                // still extract. The database step below runs however many entries failed.
                foreach (ZipEntry entry in zipFile)
                {
                    entry.CompressionMethod = CompressionMethod.Deflated;
                    try
                    {
                        // An entry whose name resolves outside the output folder, such as
                        // ../x.dll, is skipped, so nothing is written above outPutDir.
                        if (!IsInsideFolder(path, Path.Combine(path, entry.Name)))
                        {
                            logger.Error(string.Format("解压-->InvalidEntryName:{0}", entry.Name));
                            continue;
                        }
                        // Parent folders are created before the file stream opens. A
                        // directory-only entry has an empty file name and just creates folders.
                        string DirectoryName = Path.GetDirectoryName(entry.Name);
                        string fileName = Path.GetFileName(entry.Name);
                        if (!String.IsNullOrEmpty(DirectoryName))
                            Directory.CreateDirectory(Path.Combine(path, DirectoryName));
                        if (!String.IsNullOrEmpty(fileName))
                        {
                            try
                            {
                                Stream inputStream = zipFile.GetInputStream(entry);
                                wholePath = Path.Combine(path, entry.Name);
                                // Deleting first matters because OpenOrCreate on a longer existing
                                // file would keep its old tail bytes.
                                if (File.Exists(wholePath))
                                    File.Delete(wholePath);

                                using (FileStream fsOut = new FileStream(wholePath, FileMode.OpenOrCreate, FileAccess.ReadWrite,
                                    FileShare.ReadWrite))
                                {
                                    int bytesRead;
                                    byte[] buffer = new byte[2048];
                                    // Copies in 2048-byte chunks until Read returns 0. A read
                                    // error is logged and ends this file's copy, keeping what was
                                    // already written.
                                    while (true)
                                    {
                                        try
                                        {
                                            bytesRead = inputStream.Read(buffer, 0, buffer.Length);
                                            if (bytesRead > 0)
                                                fsOut.Write(buffer, 0, bytesRead);
                                            else
                                                break;
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error(ex);
                                            break;
                                        }
                                    }
                                }
                                inputStream.Dispose();

                            }
                            catch (Exception exxx)
                            {
                                logger.Error(exxx, string.Format("解压-->ErrorFileName:{0};{1}", entry.Name, exxx.ToString()));
                            }
                        }
                    }
                    catch (Exception exx)
                    {
                        logger.Error(exx, string.Format("解压-->ErrorFileName:{0};{1}", entry.Name, exx.ToString()));
                    }
                }
            }

            // Old book and chapter rows are removed so that a re-import replaces them rather than
            // duplicating them. A failed delete sets DB_ERROR and skips insertion, and the
            // unpacked files stay.
            if (bookExists)
            {
                Book bsi = new Book();
                bsi.Uuid = bookId;
                //删除旧的书本数据
                if (!DBEngine.BookDao.Delete(bsi, out msg))
                {
                    IEStatus = IE_STATUS_DB_ERROR;
                    return false;
                }

                if (!DBEngine.ChapterDao.DeleteByBook(bookId, out msg))
                {
                    IEStatus = IE_STATUS_DB_ERROR;
                    return false;
                }
            }

            if (!ImportDBData(path, bookId))
            {
                logger.Error("插入数据库数据错误");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the book, its chapters, and this user's chapter and book rows, stopping at the
        /// first failed read with its message logged. Each set is written as JSON into the book
        /// folder that Export then zips. Any failure returns false, which Export reports as
        /// DB_ERROR.
        /// </summary>
        private bool ExportDBData(string bookFolder, string bookId)
        {
            string msg = "";
            Book bsi = null;
            List<Chapter> chapters = null;
            List<UserChapter> ucs = null;
            List<UserBook> ubs = null;
            //获得book

            if (!DBEngine.BookDao.Get(bookId, out bsi, out msg))
            {
                logger.Error(msg);
                return false;
            }

            //获得chapter信息
            if (!DBEngine.ChapterDao.ListByBook(bookId, out chapters, out msg))
            {
                logger.Error(msg);
                return false;
            }

            //获得用户与章节关系信息
            if (!DBEngine.UserChapterDao.ListByUserAndBook(DigiContext.CurrentUser.Uuid, bookId, out ucs, out msg))
            {
                logger.Error(msg);
                return false;
            }

            //获得用户与书本关系信息
            if (!DBEngine.UserBookDao.ListByUserIdAndBookIds(DigiContext.CurrentUser.Uuid,
                new List<string> { bookId }, out ubs, out msg))
            {
                logger.Error(msg);
                return false;
            }

            try
            {

                File.WriteAllText(bookFolder + "/" + bname, JsonConvert.SerializeObject(bsi), Encoding.UTF8);
                File.WriteAllText(bookFolder + "/" + csname, JsonConvert.SerializeObject(chapters), Encoding.UTF8);
                File.WriteAllText(bookFolder + "/" + ucsname, JsonConvert.SerializeObject(ucs), Encoding.UTF8);
                File.WriteAllText(bookFolder + "/" + ubsname, JsonConvert.SerializeObject(ubs), Encoding.UTF8);
            }

            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reverses ExportDBData. Inserts run as book, chapters, user chapters, user books, bury
        /// records; the first failure sets DB_ERROR and returns, and rows already inserted stay
        /// because no transaction spans them here. A file GetBookObject cannot read yields null,
        /// and the NullReferenceException that follows is caught below as EXCEPTION.
        /// </summary>
        private bool ImportDBData(string bookFolder, string bookId)
        {
            string msg = "";
            Book bsi = null;
            List<Chapter> chapters = null;
            List<UserChapter> ucs = null;
            List<UserBook> ubs = null;
            List<BuryRecordBook> brbs = null;

            try
            {
                bsi = GetBookObject<Book>(bookFolder, bname);
                // The import time becomes the update time of the book and of every user book and
                // bury record row, so they share one timestamp.
                bsi.LastUpdateTime = DigiUtil.ConvertDateTimeToInt(DateTime.Now);
                chapters = GetBookObject<List<Chapter>>(bookFolder, csname);
                ucs = GetBookObject<List<UserChapter>>(bookFolder, ucsname);
                ubs = GetBookObject<List<UserBook>>(bookFolder, ubsname);
                brbs = GetBookObject<List<BuryRecordBook>>(bookFolder, ubsname);

                // The rows in the file are the exporting user's; they become the importing user's.
                foreach (var uc in ucs)
                {
                    uc.UserId = DigiContext.CurrentUser.Uuid;
                }

                foreach (var ub in ubs)
                {
                    ub.UserId = DigiContext.CurrentUser.Uuid;
                    ub.LastUpdateTime = bsi.LastUpdateTime;
                }

                foreach (var brb in brbs)
                {
                    brb.UserId = DigiContext.CurrentUser.Uuid;
                    brb.LastUpdateTime = bsi.LastUpdateTime;
                }

                if (!DBEngine.BookDao.Insert(bsi, out msg))
                {
                    IEStatus = IE_STATUS_DB_ERROR;
                    logger.Error(msg);
                    return false;
                }

                if (!DBEngine.ChapterDao.Inserts(chapters.ToArray(), out msg))
                {
                    IEStatus = IE_STATUS_DB_ERROR;
                    logger.Error(msg);
                    return false;
                }

                if (!DBEngine.UserChapterDao.Inserts(ucs.ToArray(), out msg))
                {
                    IEStatus = IE_STATUS_DB_ERROR;
                    logger.Error(msg);
                    return false;
                }

                if (!DBEngine.UserBookDao.Inserts(ubs.ToArray(), out msg))
                {
                    IEStatus = IE_STATUS_DB_ERROR;
                    logger.Error(msg);
                    return false;
                }

                if (!DBEngine.BuryRecordBookDao.Inserts(brbs.ToArray(), out msg))
                {
                    IEStatus = IE_STATUS_DB_ERROR;
                    logger.Error(msg);
                    return false;
                }
                return true;
            }

            catch (Exception)
            {
                IEStatus = IE_STATUS_BOOK_EXCEPTION;
                return false;
            }
        }

        /// <summary>
        /// Reads one package file as UTF-8. A missing file or bad JSON is logged and gives null.
        /// </summary>
        private T GetBookObject<T>(string bookFolder, string fileName) where T : class
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(bookFolder + "/" + fileName, Encoding.UTF8));
            }
            catch (Exception e)
            {
                logger.Error(e);
                return null;
            }
        }

        private string GetBookDir(string bookId)
        {
            return Path.GetDirectoryName(DigiUtil.GetBookPDFullName(bookId));
        }

        /// <summary>
        /// A separator is added to the normalized root so that a sibling folder with a longer name
        /// fails. With folder C:\books\abc, the target C:\books\abcd\x.png does not start with
        /// C:\books\abc\ and is rejected. C:\books\abc\..\abc\p.png normalizes to
        /// C:\books\abc\p.png and passes. Case is ignored.
        /// </summary>
        private static bool IsInsideFolder(string folder, string target)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(target);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
