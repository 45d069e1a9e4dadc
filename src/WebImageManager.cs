/*
 * Queues image downloads keyed by a udid and fetches them with WWW inside coroutines. Each decoded
 * texture is written as a PNG under the temporary cache folder, and for finished tasks it is also
 * kept in an in-memory dictionary before the task's callback runs. RequestDownloadWebImage adds
 * tasks to a shared list, and ProcessingDownload advances them through Waiting, Processing,
 * Processed and Finished, removing a task once it is finished. Bytes fetched while on a carrier
 * data network are summed in mMobileNetBytes, which Init and Uninit reset. Init must run before
 * any save, so the image folder exists.
 */
using System;
using MiniJSON;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebImageManager : Singleton<WebImageManager>
{
    #region Constant Variables
    /// <summary>
    /// 最大网络图片缓存个数
    /// </summary>
    const int MaxImageCacheCount = 30;
    #endregion

    #region Variables
    /// <summary>
    /// 移动网络下下载的流量
    /// </summary>
    uint mMobileNetBytes = 0;
    /// <summary>
    /// 图片缓存数据
    /// </summary>
    private Dictionary<string, ImageCache> mWebImageCache = new Dictionary<string, ImageCache>();
    /// <summary>
    /// 下载任务列表
    /// </summary>
    private List<ImageDownloadTask> mImageDownloadTasks = new List<ImageDownloadTask>();
    #endregion

    #region Properties
    public string ImageDirPath
    {
        get
        {
            return Application.temporaryCachePath + "/WebImage";
        }
    }
    /// <summary>
    /// 必须加上file://前缀才能读到数据
    /// </summary>
    public string ImagePath
    {
        get
        {
            return "file://" + Application.temporaryCachePath + "/WebImage";
        }
    }

    #endregion

    #region Functions
    /// <summary>
    /// Creates the folder if it is missing, since File.Create in SaveImageToFile cannot create
    /// files in a missing directory.
    /// </summary>
    public void Init()
    {
        if (!Directory.Exists(ImageDirPath))
            Directory.CreateDirectory(ImageDirPath);
        Debuger.Log("ImageDirPath : " + ImageDirPath);

        this.mMobileNetBytes = 0;
    }

    public void Uninit()
    {
        this.mMobileNetBytes = 0;
        // Clears the in-memory cache and the task list but leaves saved PNG files on disk.
        ResetWebImageCache();
    }

    public void StartDownLoadTask()
    {
    }

    private void CacheImage(string udid, Texture2D image)
    {
        ImageCache cache = new ImageCache { image = image };
        // An existing entry for the same udid is replaced, so the latest texture wins; a null
        // texture is stored as well.
        if (this.mWebImageCache.ContainsKey(udid))
            this.mWebImageCache[udid] = cache;
        else
            this.mWebImageCache.Add(udid, cache);
    }

    public void ResetWebImageCache()
    {
        this.mWebImageCache.Clear();
        mImageDownloadTasks.Clear();
    }

    private void SaveImageToFile(string udid, Texture2D image)
    {
        // The file is PNG-encoded from the decoded texture, whatever format the server sent,
        // matching the .png name below.
        byte[] buffer = image.EncodeToPNG();
        string fileName = string.Format("{0}/{1}.png", ImageDirPath, udid);
        // Any earlier image for this udid is removed first, so the new download replaces it.
        if (File.Exists(fileName))
            File.Delete(fileName);
        var fs = File.Create(fileName);
        fs.Write(buffer, 0, buffer.Length);
        fs.Close();
    }
    #endregion

    #region Inner Classes
    /// <summary>
    /// ProcessingDownload moves a task forward in this order, and only Finished tasks are removed
    /// from the list.
    /// </summary>
    enum TaskState
    {
        Waiting,
        Processing,
        Processed,
        Finished
    }
    /// <summary>
    /// Several requests for the same udid share one task, which keeps only the last callback given.
    /// </summary>
    class ImageDownloadTask
    {
        /// <summary>
        /// 下载图片回调
        /// </summary>
        public Action<string, Texture2D> ImageCallback;
        /// <summary>
        /// Null until the download starts; it is disposed and set back to null once the task is
        /// finished.
        /// </summary>
        public WWW HttpClient;
        /// <summary>
        /// 当前状态
        /// </summary>
        public TaskState State;
        /// <summary>
        /// 玩家Udid
        /// </summary>
        public string Udid;
        /// <summary>
        /// 头像地址
        /// </summary>
        public string Url;
    }
    struct ImageCache
    {
        public Texture2D image;
    }
    #endregion

    #region   network img logic
    /// <summary>
    /// 开始下载头像图片
    /// </summary>
    private IEnumerator ProcessingDownloadTask()
    {
        // Fetches tasks one at a time and saves each image to disk, but leaves task state, the
        // cache and callbacks untouched.
        for (int i = 0; i < this.mImageDownloadTasks.Count; ++i)
        {
            ImageDownloadTask task = this.mImageDownloadTasks[i];
            task.HttpClient = new WWW(task.Url);

            // Yielding the WWW suspends the coroutine until that download completes.
            yield return task.HttpClient;
            if (task.HttpClient.error == null)
            {
                Texture2D image = task.HttpClient.texture;
                if (image != null)
                {
                    this.SaveImageToFile(task.Udid, image);
                    // Reachability is read after the download, so the bytes count only if the
                    // device is on carrier data at that moment.
                    if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                    {
                        // The running total is a uint, so it wraps around past about 4 GB.
                        this.mMobileNetBytes += (uint)task.HttpClient.size;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Example of the index handling: a Waiting task at index 0 bumps i to 1, starts its WWW and
    /// waits a frame, then also passes the Processing check, which bumps i to 2 whether or not the
    /// download is done.
    /// </summary>
    private IEnumerator ProcessingDownload()
    {
        Debuger.Log("ProcessingDownload");
        for (int i = 0; i < this.mImageDownloadTasks.Count; )
        {
            Debuger.Log("ProcessingDownload1");
            ImageDownloadTask task = mImageDownloadTasks[i];
            if (task.State == TaskState.Waiting)
            {
                ++i;

                task.State = TaskState.Processing;
                task.HttpClient = new WWW(task.Url);
                Debuger.Log("ProcessingDownload2");
                yield return null;
            }
            if (task.State == TaskState.Processing)
            {
                // A download that is not done keeps the Processing state and is looked at again
                // only when a loop reaches it later.
                if (task.HttpClient != null && task.HttpClient.isDone)
                {
                    // Set even when the download failed, so failed tasks still reach Finished and
                    // their callback gets a null texture.
                    task.State = TaskState.Processed;
                    if (task.HttpClient.error == null)
                    {
                        Texture2D image = task.HttpClient.texture;
                        if (image != null)
                        {
                            this.SaveImageToFile(task.Udid, image);
                            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                            {
                                this.mMobileNetBytes += (uint)task.HttpClient.size;
                            }
                        }
                    }
                }
                ++i;
            }
            else if (task.State == TaskState.Processed)
            {
                // Processed becomes Finished one step later, so caching and the callback happen on
                // a following visit.
                task.State = TaskState.Finished;
                ++i;
            }
            else if (task.State == TaskState.Finished)
            {
                // An error leaves the texture null, and that null is still cached and passed to
                // the callback.
                Texture2D image = null;
                if (task.HttpClient.error == null)
                {
                    image = task.HttpClient.texture;
                }
                this.CacheImage(task.Udid, image);
                if (task.ImageCallback != null)
                {
                    task.ImageCallback(task.Udid, image);
                }
                // i is not incremented here because RemoveAt shifts the next task into index i.
                this.mImageDownloadTasks.RemoveAt(i);
                task.HttpClient.Dispose();
                task.HttpClient = null;
            }
        }
        yield return null;
    }
    /// <summary>
    /// Finished tasks do not count, so a udid whose task is about to be removed gets a new task.
    /// </summary>
    private bool IsTaskExist(string uin)
    {
        for (int i = 0; i < this.mImageDownloadTasks.Count; i++)
        {
            if (this.mImageDownloadTasks[i].Udid == uin
                && this.mImageDownloadTasks[i].State != TaskState.Finished)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Overwrites the callback instead of adding one, and matches the first task with this udid
    /// whatever its state.
    /// </summary>
    private bool AddCallbackToTask(string uin, Action<string, Texture2D> callback)
    {
        for (int i = 0; i < this.mImageDownloadTasks.Count; i++)
        {
            if (this.mImageDownloadTasks[i].Udid == uin)
            {
                ImageDownloadTask task = this.mImageDownloadTasks[i];
                task.ImageCallback = callback;
                return true;
            }
        }
        return false;
    }

    public void RequestDownloadWebImage(string udid, string url, Action<string, Texture2D> callBack)
    {
        // A null or empty URL is ignored, and its callback is never called.
        if (url == null || url.Length <= 0)
            return;
        if (this.IsTaskExist(udid))
        {
            this.AddCallbackToTask(udid, callBack);
        }
        else
        {
            string loadUrl = url;
            // A URL ending in "/0" gets "96" appended, so ".../abc/0" becomes ".../abc/096".
            if (url.EndsWith("/0"))
            {
                loadUrl = url + "96";
            }
            var task = new ImageDownloadTask
            {
                Udid = udid,
                Url = loadUrl,
                ImageCallback = callBack
            };
            // The new task starts as Waiting, the default enum value, and is fetched only when a
            // download coroutine walks the list.
            this.mImageDownloadTasks.Add(task);
        }
    }
    #endregion
}
