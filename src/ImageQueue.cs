/*
 * Loads images for WPF Image controls on one background worker thread and delivers each result
 * through the OnComplete event, raised on the control's dispatcher. Queue shows a file already
 * stored under GlobalData.BookCacheDir at once, or adds the request to PendingQueue and signals
 * autoEvent. DownloadImage takes requests off that queue, saves http images to the cache with
 * HttpDownloadFile and passes the file to loadLocalImage. loadLocalImage decodes on the UI thread
 * and may call Queue again, so a cached image is shown first and then fetched once more.
 * PendingQueue and CacheImage are shared between threads, and each is locked on itself.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;
using System.IO;
using System.Windows.Media.Imaging;
using System.Net;
using DigiBook.Entity;

namespace DigiBook
{
    public static class ImageQueue
    {
        public static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(ImageQueue).FullName);

        /// <summary>
        /// AutoResetEvent自动重置事件类，多线程共享
        /// </summary>
        private static AutoResetEvent autoEvent;

        /// <summary>
        /// 使用Queue对象用来保存一个先进先出的队列
        /// </summary>
        private static Queue<ImageQueueInfo> PendingQueue;
        /// <summary>
        /// One request: the control to fill, the source address and the id, which is also the cache
        /// file name.
        /// </summary>
        private class ImageQueueInfo
        {
            public Image image
            {
                get;
                set;
            }
            public string url
            {
                get;
                set;
            }
            public string id
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Handlers get the bitmap on the target control's dispatcher thread, not on the worker
        /// thread.
        /// </summary>
        public delegate void CompleteDelegate(Image image, string url, BitmapImage bitmap);

        /// <summary>
        /// 完成下载的回调
        /// </summary>
        public static event CompleteDelegate OnComplete;

        /// <summary>
        /// Ids of cached files, guarded by lock on the list itself. Duplicate entries are allowed
        /// on purpose: loadLocalImage adds one per failed decode and uses the count as a retry
        /// limit.
        /// </summary>
        private static List<string> CacheImage;

        /// <summary>
        /// The event starts signalled, so the worker's first WaitOne returns at once. The thread is
        /// a background thread, so it does not keep the process alive.
        /// </summary>
        static ImageQueue()
        {
            CacheImage = new List<string>();
            PendingQueue = new Queue<ImageQueueInfo>();
            autoEvent = new AutoResetEvent(true);
            Thread thread = new Thread(new ThreadStart(DownloadImage));
            thread.Name = "下载图片";
            thread.IsBackground = true;
            thread.Start();//下载线程
        }
        /// <summary>
        /// http下载文件
        /// </summary>
        public static string HttpDownloadFile(string url, string path, out bool IsFull, int timeTry = 0)
        {
            // IsFull stays false for an empty address or a request that fails before the response
            // arrives.
            IsFull = false;
            if (string.IsNullOrWhiteSpace(url))
            {
                return "";
            }
            try
            {
                HttpWebRequest request
                    = WebRequest.Create(url) as HttpWebRequest;
                IsFull = true;

                request.Timeout = 30000;
                // With KeepAlive off, the connection is closed after each download instead of
                // being reused.
                request.KeepAlive = false;

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                using (Stream stream = response.GetResponseStream())
                {
                    try
                    {
                        // A failed delete is only logged, because FileMode.Create below truncates
                        // the file anyway.
                        if (File.Exists(path))
                            File.Delete(path);
                    }
                    catch (Exception exp)
                    {
                        logger.Error(exp);
                    }
                    using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    {
                        byte[] bArr = new byte[1024];
                        int size = stream.Read(bArr, 0, bArr.Length);
                        while (size > 0)
                        {
                            fileStream.Write(bArr, 0, size);
                            size = stream.Read(bArr, 0, bArr.Length);
                        }

                        // ContentLength is -1 when the server sends no length; such a download
                        // ends with the stream and counts as full.
                        if (response.ContentLength >= 0 && fileStream.Length != response.ContentLength)
                        {
                            IsFull = false;

                        }

                    }
                }

            }
            catch (Exception ex)
            {
                #region
                // Any exception retries the whole download. With timeTry running from 0 to 4, a
                // call makes at most six attempts before it logs and returns an empty string.
                if (timeTry < 5)
                    return HttpDownloadFile(url, path, out IsFull, timeTry = timeTry + 1);
                else
                {
                    logger.Error(ex);
                    return "";
                }
                #endregion
            }
            // The path is returned even when IsFull is false, so callers must check IsFull to
            // learn whether the file is complete.
            return path;
        }
        /// <summary>
        /// 下载图片线程
        /// </summary>
        private static void DownloadImage()
        {
            while (true)
            {
                ImageQueueInfo info = null;
                // The queue is locked only for the dequeue, so Queue can keep adding requests
                // while a download runs.
                lock (PendingQueue)
                {
                    if (PendingQueue.Count > 0)
                    {
                        info = PendingQueue.Dequeue();
                    }
                }
                if (info != null)
                {
                    BitmapImage bmp = null;
                    try
                    {
                        Uri uri = new Uri(info.url);
                        // Only "http" and "file" schemes are handled; any other scheme, including
                        // "https", yields no bitmap and no callback.
                        if ("http".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                        {
                            string FileName = Path.Combine(GlobalData.BookCacheDir, info.id);

                            if (!Directory.Exists(GlobalData.BookCacheDir))
                            {
                                Directory.CreateDirectory(GlobalData.BookCacheDir);
                            }
                            try
                            {
                                bool IsFull;
                                string Result = HttpDownloadFile(info.url, FileName, out IsFull);
                                // An empty result with an existing file still loads that file,
                                // which may be a partial download or an earlier copy.
                                if (Result != "" || (Result == "" && File.Exists(FileName)))
                                {
                                    lock (CacheImage)
                                    {
                                        // A complete download marks the id once. An incomplete one
                                        // removes every entry, which also resets the retry count,
                                        // so the next local load queues another download.
                                        if (IsFull)
                                        {
                                            if (!CacheImage.Contains(info.id))
                                                CacheImage.Add(info.id);
                                        }
                                        else
                                        {
                                            CacheImage.RemoveAll(cache =>
                                            {
                                                return cache == info.id;
                                            });
                                        }
                                    }
                                    loadLocalImage(info, FileName);
                                }
                                // The http path skips the bitmap dispatch below, because
                                // loadLocalImage raises the callback itself.
                                if (PendingQueue.Count <= 0)
                                {
                                    autoEvent.WaitOne();
                                }
                                continue;
                            }
                            catch (Exception ex)
                            {
                                logger.Error(ex);
                                // Deleting the file means the next Queue call for this id
                                // downloads it again instead of reading a bad file.
                                File.Delete(FileName);
                            }
                        }
                        else if ("file".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                        {
                            using (FileStream fileStream = new FileStream(uri.LocalPath, FileMode.Open))
                            {
                                bmp = new BitmapImage();
                                bmp.BeginInit();
                                // OnLoad reads the whole stream during EndInit, so the bitmap
                                // stays usable after the using block closes the file.
                                bmp.CacheOption = BitmapCacheOption.OnLoad;
                                bmp.StreamSource = fileStream;
                                bmp.EndInit();
                            }
                        }

                        if (bmp != null)
                        {
                            // Freezing lets the UI thread use a bitmap that was built on this
                            // worker thread.
                            if (bmp.CanFreeze)
                            {
                                bmp.Freeze();
                            }
                            // info.image must not be null here; an exception from this call is caught
                            // and logged below.
                            info.image.Dispatcher.BeginInvoke(new Action<ImageQueueInfo, BitmapImage>((queued, bitmap) =>
                            {
                                if (OnComplete != null)
                                {
                                    OnComplete(queued.image, queued.url, bitmap);
                                }
                            }), info, bmp);
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex);
                        continue;
                    }
                }
                // AutoResetEvent releases one wait per Set, and Queue sets it after each enqueue,
                // so the loop sleeps only while the queue is empty.
                if (PendingQueue.Count <= 0)
                {
                    autoEvent.WaitOne();
                }
            }
        }


        /// <summary>
        /// 加入处理队列
        /// </summary>
        /// <param name="img">要显示图片的控件</param>
        /// <param name="url">图片地址</param>
        /// <param name="id">唯一标示</param>
        public static void Queue(Image img, string url, string id, bool loadChache = true)
        {
            // A null or empty address is dropped silently, with no callback.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            ImageQueueInfo info = new ImageQueueInfo() { url = url, image = img, id = id };

            string FileName = Path.Combine(GlobalData.BookCacheDir, info.id);
            bool enqueue = true;
            // Passing loadChache as false skips the cached file and always queues a download;
            // loadLocalImage uses this to refresh an image it has just shown.
            if (loadChache && File.Exists(FileName))
            {
                try
                {
                    loadLocalImage(info, FileName);
                    enqueue = false;
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    // A cached file that cannot be loaded is deleted and downloaded again. If the
                    // delete fails, the request is dropped.
                    try
                    {
                        File.Delete(FileName);
                    }
                    catch (Exception exo)
                    {
                        logger.Error(exo);
                        return;
                    }
                }
            }
            if (enqueue)
            {
                lock (PendingQueue)
                {
                    // A request whose address is already pending is dropped, even when its control
                    // or id differs, so only the first control queued for that address gets the
                    // callback.
                    foreach (var it in PendingQueue)
                    {
                        if (it.url == info.url)
                        {
                            return;
                        }
                    }
                    PendingQueue.Enqueue(info);
                    //启用在当前位置无限期等待信号的通知
                    autoEvent.Set();
                }
            }
        }
        /// <summary>
        /// 加载本地缓存图片并触发回调
        /// </summary>
        /// <param name="info"></param>
        /// <param name="FileName"></param>
        private static void loadLocalImage(ImageQueueInfo info, string FileName)
        {
            logger.Debug(FileName);
            // The new thread only posts work to the control's dispatcher; decoding and the
            // callback both run on the UI thread. A request whose image is null raises no
            // callback.
            new Thread(new ThreadStart(delegate ()
            {
                if (info.image != null)
                {
                    info.image.Dispatcher.BeginInvoke(new Action<ImageQueueInfo, string>((queued, fileName) =>
                    {
                        // Holding this lock serializes decodes with the worker's CacheImage
                        // updates.
                        lock (CacheImage) //多次尝试加载会死锁 添加lock队列等待渲染时间
                        {
                            try
                            {
                                byte[] buf = FileContent(fileName);
                                if (buf == null)
                                {
                                    return;
                                }
                                BitmapImage bi = new BitmapImage();
                                bi.BeginInit();
                                bi.StreamSource = new MemoryStream(buf);
                                // The image is decoded at 250 pixels wide; because no height is
                                // set, its aspect ratio is kept.
                                bi.DecodePixelWidth = 250;
                                bi.EndInit();

                                var clone = bi.Clone();
                                if (OnComplete != null)
                                    OnComplete(queued.image, queued.url, clone);

                                // The first successful load of an id marks it and queues one
                                // refresh download. After a complete download the id is already
                                // present, so the chain stops there.
                                if (!CacheImage.Contains(queued.id))
                                {
                                    CacheImage.Add(queued.id);
                                    Queue(queued.image, queued.url, queued.id, false);//队列触发渲染
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.Error(ex);
                                // Each failure adds another entry for the id. For example, with
                                // three entries present the load is retried; once five entries
                                // exist, retries stop until a complete download clears them.
                                int count = CacheImage.FindAll(cache =>
                                 {
                                     return cache == queued.id;
                                 }).Count;
                                if (!string.IsNullOrWhiteSpace(queued.url) && count < 5)
                                {
                                    CacheImage.Add(queued.id);
                                    ImageQueue.Queue(queued.image, queued.url, queued.id, false);//队列触发渲染
                                }
                            }
                        }
                    }), info, FileName);
                }
            })).Start();
        }

        /// <summary>
        /// 读取图片
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static byte[] FileContent(string fileName)
        {
            try
            {
                using (FileStream pFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The buffer is sized to the whole file and filled with a single Read call.
                    byte[] pReadByte = new byte[pFileStream.Length];
                    pFileStream.Read(pReadByte, 0, (int)pFileStream.Length);
                    pFileStream.Dispose();
                    return pReadByte;
                }
            }
            catch (Exception exp)
            {
                logger.Error(exp);
            }
            // Any read error is logged and reported as null, which loadLocalImage treats as
            // nothing to show.
            return null;
        }
    }
}
