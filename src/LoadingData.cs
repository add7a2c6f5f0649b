/*
 * Turns a recognized target's metadata into the content shown for it. DownMetaData takes a sensor
 * ID from the metadata and loads that sensor's configuration JSON, from a cache file or by a
 * blocking HTTP GET that also writes the cache, into StringTable.jsonStr. It then reads the
 * template ID, video size, orientation and activity flags from that JSON. On Android it
 * instantiates a video prefab, an asset bundle, an OBJ model or a GIF, and coroutines download or
 * read videos, button images and logos under persistentDataPath/FileCache/<sensorID>/.
 * DownMetaData must run before the other steps, because every path helper uses sensorID and every
 * parser reads StringTable.jsonStr.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 加载的数据
/// </summary>
public class LoadingData : MonoBehaviour
{
    /// <summary>
    /// gif组件
    /// </summary>
    [SerializeField]
    UniGifImage m_uniGifImage;

    /// <summary>
    /// Keyed by NeedToInstanceModel, which is the last URL segment of the bundle. It lets
    /// LoadAssetBundleAssetAndInstance reuse a prefab without reading the bundle again. Only that
    /// method adds to it, and ClearModelData empties it.
    /// </summary>
    private Dictionary<string, GameObject> obj_modelDic = new Dictionary<string, GameObject>(); //保存已经加载过的OBJ器件
    /// <summary>
    /// Set by DownMetaData, and set back to null when the ID would point outside the cache root.
    /// Every cache path helper below builds on it.
    /// </summary>
    private string sensorID;

    /// <summary>
    /// 器件最后更新时间，用作url参数，让每次更新时白能看到最新的版本
    /// </summary>
    private long updateTime;

    /// <summary>
    /// Set by GetWebResources from the component "0" unit. DownloadAndSaveVideo, which is started
    /// right after, reads it.
    /// </summary>
    private string Video_Url;
    private string Video_ImageUrl;
    /// <summary>
    /// Replaced in Start by the main camera's child named "ShadowLight". SetShadow switches its
    /// shadow mode per template.
    /// </summary>
    public Light ShadowLight;//阴影光
    /// <summary>
    /// Hidden after each model instance is shown. ShowModule shows it again only for the model
    /// named by StringTable.Antmodel_Model.
    /// </summary>
    public GameObject DepthMask; //遮罩物体
    /// <summary>
    /// The fallback texture that ShowLogo puts on the model when the logo can't be downloaded or
    /// loaded.
    /// </summary>
    public Texture2D RalnorixLogo; //默认logo
    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static LoadingData Instance = null;
    /// <summary>
    /// Set only inside LoadObjModel's download loop, from the URL that contains ".obj".
    /// ObjModelFilePath appends it to the sensor folder.
    /// </summary>
    private string ObjModelName { get; set; }//obj模型名字
    /// <summary>
    /// MatchTemple sets this to a Resources prefab name, to "Gif", or to the last segment of the
    /// asset bundle URL. The bundle loader uses it both as the asset name and as the cache
    /// dictionary key.
    /// </summary>
    private string NeedToInstanceModel;//实例化出来的模型

    [HideInInspector]
    public bool bHaveGifBtn;

    private void Start()
    {
        Instance = this;
        // This overrides any value set in the Inspector, so the main camera must have a child
        // named "ShadowLight" with a Light on it.
        ShadowLight = Camera.main.transform.FindChild("ShadowLight").GetComponent<Light>();
        // Paired with the removal in OnDisable. The handler applies the recording limits once
        // recording reports it is ready.
        Everyplay.ReadyForRecording += EveryplayReadyForRecording;
        // Recording starts once and is stopped by a timer after 2 s. TimerMngr ticks in
        // PluginManager.FixedUpdate, kept across the scene load.
        Everyplay.StartRecording();
        Singleton<TimerMngr>.Instance.Create(() =>
            {
                Everyplay.StopRecording();
            }, true).Start(2);
    }
  
    private void OnDisable()
    {
        Everyplay.ReadyForRecording -= EveryplayReadyForRecording;
    }

    /// <summary>
    /// The www field is assigned by the video, asset bundle and OBJ downloads, so the progress bar
    /// follows whichever of them started last. Once that request is done, no more progress is sent.
    /// </summary>
    void Update()
    {
        if (www != null)
        {
            if (!www.isDone)
            {
                UIManagerController.GetInstance.SetProgress(www.progress);
            }
        }
    }

    #region 公共方法
    /// <summary>
    /// 创建本地缓存文件
    /// </summary>
    /// <param name="filePath">保存路径</param>
    /// <param name="contentBytes">写入bytes</param>
    public void CreateFile(string filePath, byte[] contentBytes)
    {
        // Directory.Create makes any missing folders and does nothing if they exist, and
        // WriteAllBytes overwrites an existing file. For ".../FileCache/s1/s1_Model" it makes
        // FileCache/s1 first, so callers never need to prepare the sensor folder.
        FileInfo tFile = new FileInfo(filePath);
        tFile.Directory.Create(); //自动创建文件夹
        File.WriteAllBytes(tFile.FullName, contentBytes); //写入指定位置

    }

    /// <summary>
    /// 判断路径是否位于指定文件夹之内
    /// </summary>
    private static bool IsInsideFolder(string path, string folder)
    {
        // The folder gets exactly one trailing separator and the path gets none, then an ordinal,
        // case-sensitive prefix test follows. With folder "/d/FileCache", the path
        // "/d/FileCache/../x" resolves to "/d/x" and fails. A sibling "/d/FileCacheX" also fails
        // because of the added separator. The folder itself fails too, since "/d/FileCache" lacks
        // the trailing separator.
        string folderFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string pathFull = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        return pathFull.StartsWith(folderFull, StringComparison.Ordinal);
    }
    #endregion

    #region 加载远程配置文件

    /// <summary>
    /// 视频Video_Path路径
    /// </summary>
    /// <returns></returns>
    string VideoPlayPath()
    {
        // A path relative to the sensor folder, such as "s1/s1_Video.mp4" for sensor "s1". It is
        // handed to VideoPlaybackBehaviour.setVideo_Mpath, while VideoFilePath gives the absolute
        // file under FileCache.
        string video_FileName = sensorID + "_Video.mp4";
        return sensorID + "/" + video_FileName;
    }

    /// <summary>
    /// 本地视频的绝对路径
    /// </summary>
    /// <returns></returns>
    public string VideoFilePath()
    {
        string video_FileName = sensorID + "_Video.mp4";
        // The file DownloadAndSaveVideo writes, and the file whose presence lets
        // TemplateMatchAndDownload skip the download.
        return Application.persistentDataPath + "/FileCache/" + sensorID + "/" + video_FileName;
    }
    /// <summary>
    /// 按钮图片路径
    /// </summary>
    /// <param name="buttonIndex"></param>
    /// <returns></returns>
    string ImageFilePath(int buttonIndex)
    {
        // One file per button index, with no extension: for sensor "s1" and index 2 it is
        // ".../FileCache/s1/s1_Image_2". The same index picks the child "link/others/button2".
        string video_ImageUrl_FileName = sensorID + "_Image_" + buttonIndex.ToString();
        return Application.persistentDataPath + "/FileCache/" + sensorID + "/" + video_ImageUrl_FileName;
    }
    /// <summary>
    /// gif按钮图片路径
    /// </summary>
    /// <param name="buttonIndex"></param>
    /// <returns></returns>
    string GifBtnFilePath(int buttonIndex)
    {
        // The GIF panel's button images, written by DownloadGifButton, for example
        // ".../s1/s1_Gif_0".
        string gif_btn = sensorID + "_Gif_" + buttonIndex.ToString();
        return Application.persistentDataPath + "/FileCache/" + sensorID + "/" + gif_btn;
    }

    /// <summary>
    /// 本地缓存配置文件路径
    /// </summary>
    /// <returns></returns>
    string ConfigureFilePath()
    {
        // The name is the sensor ID followed directly by "txt", for example "s1txt". Whether this
        // file exists decides whether the configuration is read locally or fetched.
        string ConfigureFile_FileName = sensorID + "txt";
        return Application.persistentDataPath + "/FileCache/" + sensorID + "/" + ConfigureFile_FileName;
    }
    string LogoImageFilePath()
    {
        // Where SaveLogoResourcesToLocalPath stores the logo. GetWebResources loads it from here
        // when it already exists.
        string LogoImage_FileName = sensorID + "_LogoImage";
        return Application.persistentDataPath + "/FileCache/" + sensorID + "/" + LogoImage_FileName;
    }

    /// <summary>
    /// 本地资源包路径
    /// </summary>
    /// <returns></returns>
    string ModelFilePath()
    {
        // The cached asset bundle. When it exists, LoadAssetBundleAssetAndInstance reads it
        // instead of the remote URL.
        string _FileName = sensorID + "_Model";
        return Application.persistentDataPath + "/FileCache/" + sensorID + "/" + _FileName;
    }
    /// <summary>
    /// 本地Obj模型的绝对路径
    /// </summary>
    /// <returns></returns>
    string ObjModelFilePath()
    {
        // Only names the model file once ObjModelName has been set. The loop in LoadObjModel
        // writes the .obj there.
        return Application.persistentDataPath + "/FileCache/" + sensorID + "/" + ObjModelName;
    }

    /// <summary>
    /// gif图片本地缓存路径
    /// </summary>
    /// <returns></returns>
    public string GifPictureFilePath()
    {
        // LoadGifPicture reads the GIF from here when this file exists, and from
        // StringTable.AssetBundleURL otherwise.
        string gifpath = sensorID + "_Gif";
        return Application.persistentDataPath + "/FileCache/" + sensorID + "/" + gifpath;
    }
    /// <summary>
    /// 删除缓存
    /// </summary>
    void DeleteCache()
    {
        // Called when a cached or downloaded resource fails to load. Removing the configuration
        // file with the rest makes the next scan fetch everything from the server again.
        string SensorIDPath = Application.persistentDataPath + "/FileCache/" + sensorID;
        // The sensor's cache is a folder, removed with everything in it.
        if (System.IO.Directory.Exists(SensorIDPath))
        {
            System.IO.Directory.Delete(SensorIDPath, true);
        }
        else
        {
            Debug.Log("deleteCache is error:" + "文件夹不存在");
        }
    }
    /// <summary>
    /// 解析metadata
    /// </summary>
    /// <param name="MetaData"></param>
    public void DownMetaData(string MetaData)
    {
        // Entry point for a recognized target. It resolves sensorID, loads the configuration,
        // derives the template settings and then matches and downloads resources. Everything else
        // in the class depends on the state set here.
        if (string.IsNullOrEmpty(MetaData))
        {
            Debug.LogWarning("MetaData is null");
            return;
        }
        // Malformed text throws from the parser, and then nothing below runs.
        JsonData jsondata = JsonMapper.ToObject(MetaData);

        // In guide mode the metadata nests the ID under "data". Otherwise it is a top-level
        // "sensorId".
        if (StringTable.isGuide)
        {
        
            sensorID = (string)jsondata["data"]["sensorId"];
        }
        else
        {
        sensorID = (string)jsondata["sensorId"];
        }

        // Stops before any cache path is built from a missing ID.
        if (sensorID == null)
        { Debug.Log("jsondata is error");
        return; }
        string cacheRoot = Application.persistentDataPath + "/FileCache/";
        // Rejects IDs that resolve outside FileCache, such as "../other", and checks the
        // configuration file path as well. Clearing sensorID keeps later path helpers from using
        // the rejected value.
        if (!IsInsideFolder(cacheRoot + sensorID, cacheRoot) || !IsInsideFolder(ConfigureFilePath(), cacheRoot))
        {
            Debug.Log("jsondata is error");
            sensorID = null;
            return;
        }
        IslocalConfigureFileResource();
       // The configuration is parsed once per call below, so a missing "data" or "drawingModule"
       // node throws at the first of these lines.
       string templeID = GetTemID(StringTable.jsonStr);
        SetVideoRatio(StringTable.jsonStr);
        bool isVertical = GetisModelVertical(StringTable.jsonStr);
        // Also sets StringTable.Wechat_RedPack_ActivityId when it returns true.
        // LoadAssetBundleAssetAndInstance reads the flag after instantiation.
        StringTable.isRedpackActivity = BwechatRedPackActivity();
        // Records the template ID in StringTable.hadBeenInstancedTemID. GetVideoSize and
        // TemplateMatchAndDownload read that value, so this call must come before them.
        bool isNewTemplate= IsInstanced(templeID);
        SetShadow(isVertical, templeID);
        // Runs before MatchTemple because MatchTemple reads video_scale.isHorizontal to pick the
        // template-1 prefab.
        GetVideoSize();//获取视频的大小

      
        //如果是已经实例化出来的模板还可以接着用，就跟details for device和找到ARbook的功能完全一样的情况，直接匹配播放视频或者加载模型  
        if (isNewTemplate)
        {
        // Only when IsInstanced has destroyed an old template and recorded a different ID.
        // Template "004" always returns false there, so it never reaches this call.
        MatchTemple(templeID);//匹配模块   
        }
        // Runs whether or not a new template was set up. It is driven by the recorded template ID.
        TemplateMatchAndDownload();//匹配资源进行下载
   
    }
    /// <summary>
    /// A synchronous GET that blocks the caller until the whole response is read; a failed request
    /// throws. The body goes to DownMetaData, which in guide mode looks for sensorId under "data".
    /// </summary>
    public void LoadingGuideModelConfig()
    {
        string URL = StringTable.GuideModelURL;
        Debug.LogError("下载路径=" + URL);
        HttpWebRequest request = WebRequest.Create(URL) as HttpWebRequest;
        request.ContentType = "application/json";
        request.Method = "GET";
        request.Headers.Add("version", "1.0");
        using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
        {

            StreamReader sr = new StreamReader(response.GetResponseStream());
            string jsonStr = sr.ReadToEnd();
            DownMetaData(jsonStr);
            
        }  
    }



    /// <summary>
    /// 获取视频尺寸
    /// </summary>
    /// <param name="jsonStr"></param>
    void SetVideoRatio(string jsonStr)
    {
        // Both sizes are JSON strings converted with Extendsion.ToFloat. For "600" and "800",
        // HW_rate becomes 0.75. When the height converts to zero, HW_rate keeps its previous
        // value.
        JsonData jsondata = JsonMapper.ToObject(jsonStr);

        string w=(string)jsondata["data"]["recognPicWidth"];
        string h = (string)jsondata["data"]["recognPicHeight"];
        if(Extendsion.ToFloat(h)==0)
        {
            return;
        }
        StringTable.HW_rate=Extendsion.ToFloat(w) / Extendsion.ToFloat(h);
    
    }
 
 /// <summary>
 /// Template "003" always gets soft shadows. Any other template gets soft shadows when the model is
 /// vertical and none otherwise; for example, template "004" with isvertical false turns shadows
 /// off.
 /// </summary>
 void SetShadow(bool isvertical,string  newTemID)
    {
        
        if (newTemID != "003")
        {
            if (isvertical)
            {

                ShadowLight.shadows = LightShadows.Soft;

            
            }
            else
            {
                ShadowLight.shadows = LightShadows.None;

            }
        }
       
        else
        {
            ShadowLight.shadows = LightShadows.Soft;

        }
        
    }
    /// <summary>
    /// 如果本地之前已经缓存过本地资源   进行资源判断如果有缓存资源，直接进行读取
    ///             如果没有本地缓存，完整的进行资源的下载，进行特效的匹配和功能的实例化
    /// </summary>
    void TemplateMatchAndDownload()
    {
        //如果是视频模板
        if ("1" == StringTable.hadBeenInstancedTemID || "2" == StringTable.hadBeenInstancedTemID)
        {
            string _video_path = VideoFilePath();
            if (File.Exists(_video_path))
            {
                string assetPath = VideoPlayPath();
                GameObject imageTarget = GameObject.FindGameObjectWithTag("ImageTarget");
                // Without an ImageTarget in the scene, the cached video is neither set nor played
                // and no cached button images are loaded.
                if (imageTarget != null)
                {
                    imageTarget.GetComponentInChildren<VideoPlaybackBehaviour>().setVideo_Mpath(assetPath);
                    StartCoroutine(PlayVideoAfterOneSecond());
                    StartCoroutine(LoadingLocalResources());
                }
            }
            else
            {
                // Disabled while the download runs; DownloadAndSaveVideo enables it again when the
                // download finishes, whether it worked or not.
                GameObject.Find("ARCamera").GetComponent<VideoPlaybackController>().enabled = false;
                GetWebResources();
            }
        }
        //如果是模型模板
        else if ("004"== StringTable.hadBeenInstancedTemID)
        {
            GetWebResources();
        }
    }
    /// <summary>
    /// 判断资源是不是已经实例化过
    /// </summary>
    /// <param name="NewTemID"></param>
    /// <returns></returns>
    bool IsInstanced(string NewTemID)
    {    //判断是否为模型模板
       // Model template "004" is always recorded as current and reported as not new, so no
       // previous template is destroyed for it.
       if (NewTemID == "004")
       {            
            StringTable.hadBeenInstancedTemID = NewTemID;
            return false;
       }

        //判断是否是相同的模板
        bool isNewTemplate = false;
        // A repeated template keeps its objects and only triggers
        // ModelTempBehaviour.RecognitionModel. The null check stops a first scan with no template
        // ID from counting as a repeat.
        if (StringTable.hadBeenInstancedTemID == NewTemID && StringTable.hadBeenInstancedTemID != null)
        {
            GetComponent<ModelTempBehaviour>().RecognitionModel();
        }
        //删除已经实例化了的模板
        else
        {
            StringTable.hadBeenInstancedTemID = NewTemID;
            GameObject[] ob = GameObject.FindGameObjectsWithTag("ImageTarget");
            // FindGameObjectsWithTag returns an empty array rather than null when nothing matches,
            // so isNewTemplate becomes true whenever the template ID changed.
            if (ob != null)
            {
                foreach (GameObject item in ob)
                {
                    // Destroy takes effect at the end of the frame, so the old objects can still
                    // be found by tag during the rest of this DownMetaData call.
                    Destroy(item);
                }
                isNewTemplate = true;
            }
        }
        return isNewTemplate;
    }

    /// <summary>
    /// 使用对应的模块
    /// </summary>
    void MatchTemple(string TemID)
    {
        // Resets the shared selection state so nothing from the previous template carries over.
        NeedToInstanceModel = null;
        StringTable.AssetType = string.Empty;
        StringTable.isGifTuoka = false;
        //如果是视频模板
        if ("1" == TemID)
        {
            //如果是模块1
            NeedToInstanceModel = StringTable.video_scale.isHorizontal ? "videoModel_button" : "videoModel_button_vertical";
        }
        else if ("2" == TemID)
        {
            //如果是模块2
            NeedToInstanceModel = "videoModel_withoutbutton";
        }
        //spirte模板  spriteModel
        else if ("005" == TemID || "006" == TemID)
        {
            //GetGifUrl 获取模型的地址
            GetGifUrl();
            NeedToInstanceModel = "Gif";
        }
        else
        {
            //如果是网上模板
            GetWebModelPath(); //获取模型的地址
            // May stay null when GetWebModelPath found no Android package. The check below then
            // stops.
            NeedToInstanceModel = StringTable.AssetBundleURL;
        }

        if (null == NeedToInstanceModel)
        {
            Debug.LogError("服务器返回资源路径错误: StringTable.AssetBundleURL == null ");
            return;
        }

        //截取URL中最后一个"/"的位置
        int lastIndex = NeedToInstanceModel.LastIndexOf('/');
        NeedToInstanceModel = NeedToInstanceModel.Substring(lastIndex + 1);

        //实例化对应的模块
        if (Application.platform == RuntimePlatform.Android)
        {
            //如果是模块1
            if (NeedToInstanceModel == "videoModel_withoutbutton" || NeedToInstanceModel == "videoModel_button" || NeedToInstanceModel == "videoModel_button_vertical")
            {
                GameObject obj = Resources.Load(NeedToInstanceModel) as GameObject;
                GameObject go = Instantiate(obj);
                go.tag = "ImageTarget";
                go.transform.SetParent(this.transform, false);

            }//spirte模板
            else if (NeedToInstanceModel == "Gif")
            {
                // Started by name, so StopAllCoroutines in StopLoading can end it.
                StartCoroutine("LoadGifPicture");
            }
            else
            {
                // GetWebModelPath sets AssetType from the package's "packageType". "OBJ" selects
                // the multi-file OBJ loader, and anything else is treated as an asset bundle.
                StartCoroutine(StringTable.AssetType == "OBJ" ? "LoadObjModel" : "LoadAssetBundleAssetAndInstance");
            }
        }
        TrackableEventHandler trackable = GetComponent<TrackableEventHandler>();
        if (trackable != null)
        {
            // Called directly after the template is set up, as if the target had just been found.
            trackable.OnTrackingFound();

        }
    }

    /// <summary>
    /// 是否是本地配置文件  获取配置的json文件
    /// </summary>
    /// <returns></returns>
    void IslocalConfigureFileResource()
    {
        ///获取本地配置文件路径
        string configure_path = ConfigureFilePath();
        //不是本地
        if (!File.Exists(configure_path))
        {
            //获取拼接后的资源地址
            StringTable.jsonStr = GetSensorJson();
            print("server data :======>>" + StringTable.jsonStr);
            JsonData jsondata = JsonMapper.ToObject(StringTable.jsonStr);
            StringTable.ScanningProjectID = (string)jsondata["data"]["projectId"];
        }
        //是本地
        else
        {
            //获取本地资源
            StringTable.jsonStr = GetlocaljsonData();
            JsonData jsondata = JsonMapper.ToObject(StringTable.jsonStr);
            StringTable.ScanningProjectID = (string)jsondata["data"]["projectId"];
        }
        //扫描到一次、扫描项目id、扫描
        if (GameObject.FindGameObjectWithTag("ImageTarget") == null)
        {
            //防止重复SCAN,只有模板实例化后，才记录一次SCAN;5.28，就算不重新实例化模板，也算一次SCAN 
            NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "SCAN", string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// 获取本地的配置文件
    /// </summary>
    /// <returns></returns>
    string GetlocaljsonData()
    {
        //本地配置文件路径
        string configure_path = ConfigureFilePath();
        ///配置文件有缓存
        FileStream fileStream = System.IO.File.OpenRead(configure_path);
        StreamReader fStream = new StreamReader(fileStream);
        string json = fStream.ReadToEnd();
        fStream.Close();
        return json;
    }

    /// <summary>
    /// 获取模块的配置Json
    /// </summary>
    /// <returns></returns>
    string GetSensorJson()
    {
        // A blocking GET to BaseURL followed by the sensor ID; a failed request throws before
        // anything is cached.
        string URL = StringTable.BaseURL + sensorID;
        Debug.LogError("下载路径=" + URL);
        HttpWebRequest request = WebRequest.Create(URL) as HttpWebRequest;
        request.ContentType = "application/json";
        request.Method = "GET";
        request.Headers.Add("version", "1.0");
        using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
        {
            StreamReader sr = new StreamReader(response.GetResponseStream());
            string jsonStr = sr.ReadToEnd();
            // The text is written back with Encoding.Default, and that file becomes the source for
            // later scans of this sensor.
            byte[] bytes = System.Text.Encoding.Default.GetBytes(jsonStr);
            string configure_path = ConfigureFilePath();
            CreateFile(configure_path, bytes);
            return jsonStr;
        }
    }




    /// <summary>
    /// 通过活动返回主题数据
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public string GetActivityInfo(string path)
    {
        // A blocking GET to ActivityInfo_url plus the given path. Unlike GetSensorJson it writes
        // no cache and returns the raw body.
        string URL = StringTable.ActivityInfo_url + path;
        Debug.LogError("URL=" + URL);
        HttpWebRequest request = WebRequest.Create(URL) as HttpWebRequest;
        request.ContentType = "application/json";
        request.Method = "GET";
        request.Headers.Add("version", "1.0");
        using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
        {
            StreamReader sr = new StreamReader(response.GetResponseStream());
            string jsonStr = sr.ReadToEnd();
            Debug.LogError(jsonStr);
            return jsonStr;
        }
     
    }
    /// <summary>
    /// 获取模块的ID
    /// </summary>
    /// <param name="configuration_json"></param>
    /// <returns></returns>
    public string GetTemID(string configuration_json)
    {
        // Reads data.drawingModule.subjectTemplateId. The values compared elsewhere in this class
        // are "1", "2", "003", "004", "005" and "006".
        JsonData jsondata = JsonMapper.ToObject(configuration_json);
        return (string)jsondata["data"]["drawingModule"]["subjectTemplateId"];
    }
    /// <summary>
    /// 获取模型的摆放方向
    /// </summary>
    /// <param name="configuration_json"></param>
    /// <returns></returns>
    public bool GetisModelVertical(string configuration_json)
    {
        // Each element of templateConfig overwrites the flag, so the last one wins: [true, false]
        // gives false, and an empty array gives false. The result is also stored in
        // StringTable.isModelVertical for the model loaders.
        JsonData jsondata = JsonMapper.ToObject(configuration_json);
        JsonData templateConfig = jsondata["data"]["drawingModule"]["templateConfig"];
        bool isVertical=false;
        for (int i = 0; i < templateConfig.Count; i++)
        {
          isVertical = (bool)templateConfig[i];
        }
        StringTable.isModelVertical = isVertical;
        return isVertical;
    }
    /// <summary>
    /// 当前活动是否为微信红包活动
    /// </summary>
    /// <returns></returns>
    public bool BwechatRedPackActivity()
    { 
        // Looks at component "3" package resources for Android. The file name is the last URL
        // segment split on '_'. For ".../hongbao_abc_123" the pieces are "hongbao", "abc" and
        // "123", so the activity ID is "123" and the result is true. The first matching Android
        // package decides: if its name doesn't qualify, the method returns false without looking
        // further.
        JsonData jsondata = JsonMapper.ToObject(StringTable.jsonStr);
        JsonData drawingUnits0 = jsondata["data"]["drawingModule"]["drawingUnits"];
        for (int i = 0; i < drawingUnits0.Count; i++)
        {
            if ("3" == (string)drawingUnits0[i]["drawingComponentId"])
            {
                if ("PACKAGE" == (string)drawingUnits0[i]["drawingResources"][0]["resourceType"]
                    && (string)drawingUnits0[i]["drawingResources"][0]["serviceProps"]["osType"] == "android")
                {
                    string ModelLink = (string)drawingUnits0[i]["drawingResources"][0]["resourceUrl"];
                    string[] strs = ModelLink.Split('/');
                    if (strs.Length > 0)
                    {
                        string[] tmp = strs[strs.Length - 1].Split('_');
                        if (tmp.Length > 1 && tmp[0].Equals("hongbao"))
                        {
                            StringTable.Wechat_RedPack_ActivityId = tmp[tmp.Length - 1];
                            return true;
                        }
                        return false;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 获取视频Video 的名字
    /// </summary>
    /// <returns>The video temp name.</returns>
    public string GetVideoTempName()
    {
        // Unity names clones "<prefab>(Clone)". Template "1" chooses by video orientation, and
        // every other value, including none, gives the button-less name.
        string ret = string.Empty;
        if (StringTable.hadBeenInstancedTemID == "1")
        {
            ret = StringTable.video_scale.isHorizontal ? "videoModel_button(Clone)" : "videoModel_button_vertical(Clone)";
        }
        else
        {
            ret = "videoModel_withoutbutton(Clone)";
        }
        return ret;

    }
    #endregion

    #region 加载本地资源
    IEnumerator LoadingLocalResources()
    {
        WWW www_txt = new WWW("file://" + ConfigureFilePath());//加载配置文件
        print("file://" + ConfigureFilePath());
        yield return www_txt;
        if (www_txt.error != null)
        {
            Debug.Log("加载本地资源错误:" + www_txt.error);
            // An unreadable configuration clears the whole sensor cache, so the next scan
            // downloads everything.
            DeleteCache();
            yield break;
        }
        print(www_txt.text);
        //创建JsonData 并且将配置文件的内容给JsonData赋值   
        JsonData jsondata = JsonMapper.ToObject(www_txt.text);
        JsonData drawingUnits = jsondata["data"]["drawingModule"]["drawingUnits"];//获取drawingUnits节点
        for (int j = 0; j < drawingUnits.Count; j++)//drawingUnits节点下有4个对象 这里循环遍历，判断其中的drawingUnits2_list
        {
            if ("2_list" == (string)drawingUnits[j]["drawingComponentId"])//如果主题部件ID为2为按钮列表组件
            {

                JsonData drawingUnits2_list = drawingUnits[j]["drawingUnits"];//获取drawingUnits2_list对象
                for (int i = 0; i < drawingUnits2_list.Count; i++)//循环遍历drawingUnits2_list中的IMG 按钮的图片地址和超链接的地址
                {
                    // Index i links the cache file _Image_i, the child button i and the link slot
                    // i.
                    string ImageUrl = ImageFilePath(i);//将下载的图片缓存到文件夹
                    // When the image file is missing, the whole entry is skipped, including its
                    // link slot.
                    if (File.Exists(ImageUrl))//判断在本地的ImageUrl的路径是否存在   按钮的图片
                    {
                        WWW www_Buttonimage = new WWW("file://" + ImageUrl);//没有创建按钮
                        yield return www_Buttonimage;//应该是挂起，然后加载图片
                        if (www_Buttonimage.error != null)
                        {
                            Debug.Log(www_Buttonimage.error);
                        }
                        else
                        {
                            GameObject imagetarget = GameObject.FindGameObjectWithTag("ImageTarget");
                            if (imagetarget == null)
                            {
                                Debug.LogError("ImageTarget == null");
                                // Ends the whole coroutine, so no later buttons are processed.
                                yield break;
                            }
                            Transform Transform_button = imagetarget.transform.FindChild("link/others/button" + i.ToString());


                            //创建完按钮之后然后  给按钮创建资源情况
                            Transform_button.gameObject.SetActive(true);

                            Transform_button.GetChild(0).GetComponent<Renderer>().material.mainTexture = www_Buttonimage.texture;//贴图
                        }

                        //按钮的连接表。url

                        string ImageButtonLink = string.Empty;
                        // A button's resources hold an image and a link: when the first isn't
                        // "LINK", the link is taken from the second.
                        if ("LINK" != (string)drawingUnits2_list[i]["drawingResources"][0]["resourceType"])
                        {
                            ImageButtonLink = (string)drawingUnits2_list[i]["drawingResources"][1]["resourceUrl"];
                        }
                        else
                        {
                            ImageButtonLink = (string)drawingUnits2_list[i]["drawingResources"][0]["resourceUrl"];

                        }

                        // Only six slots, 0 to 5, exist; a seventh button or later is only logged.
                        switch (i)//判断按钮的超链接
                        {
                            case 0:
                                StringTable.ImageButtonLink_0 = ImageButtonLink;
                                break;
                            case 1:
                                StringTable.ImageButtonLink_1 = ImageButtonLink;
                                break;
                            case 2:
                                StringTable.ImageButtonLink_2 = ImageButtonLink;
                                break;
                            case 3:
                                StringTable.ImageButtonLink_3 = ImageButtonLink;
                                break;
                            case 4:
                                StringTable.ImageButtonLink_4 = ImageButtonLink;
                                break;
                            case 5:
                                StringTable.ImageButtonLink_5 = ImageButtonLink;
                                break;
                            default:
                                Debug.Log("while()语句出错，buttoncount的值大于6");
                                break;
                        }
                    }
                }
            }

        }
    }


    /// <summary>
    /// 获取网络模型的地址
    /// </summary>
    void GetWebModelPath()
    {
        // Resets both outputs, then scans every unit. When several component "3" packages are for
        // Android, the last one's URL wins. AssetType is taken from any PACKAGE unit whose
        // serviceProps has more than one entry.
        JsonData jsondata = JsonMapper.ToObject(StringTable.jsonStr);
        JsonData drawingUnits0 = jsondata["data"]["drawingModule"]["drawingUnits"];
        StringTable.AssetType = string.Empty;
        StringTable.AssetBundleURL = null;
        for (int i = 0; i < drawingUnits0.Count; i++)
        {

          
            if ("3" == (string)drawingUnits0[i]["drawingComponentId"])
            {
                if ("PACKAGE" == (string)drawingUnits0[i]["drawingResources"][0]["resourceType"])
                {
                    if (drawingUnits0[i]["drawingResources"][0]["serviceProps"].Count > 1)
                    {
                        StringTable.AssetType = (string)drawingUnits0[i]["drawingResources"][0]["serviceProps"]["packageType"];
                    }
                    // Only the Android package URL is kept. When no entry matches, AssetBundleURL
                    // stays null.
                    if ((string)drawingUnits0[i]["drawingResources"][0]["serviceProps"]["osType"] == "android")
                    {
                        StringTable.AssetBundleURL = (string)drawingUnits0[i]["drawingResources"][0]["resourceUrl"];
                    }
                }
            }
        }
    }
    /// <summary>
    /// 获取gif的链接
    /// </summary>
    void GetGifUrl()
    {

        // A component "5" GIF unit sets the URL and "GIF" type. AssetBundleURL is not reset here,
        // so without such a unit it keeps its previous value. Each IMG entry in "2_list" clears
        // and enables the GIF button panel and starts its own image download.
        JsonData jsondata = JsonMapper.ToObject(StringTable.jsonStr);
        Debug.Log(StringTable.jsonStr);
        JsonData drawingUnits0 = jsondata["data"]["drawingModule"]["drawingUnits"];
        StringTable.AssetType = string.Empty;
        bHaveGifBtn = false;
        for (int i = 0; i < drawingUnits0.Count; i++)
        {
            //如果主题部件ID是5,是3d模型
            if ("5" == (string)drawingUnits0[i]["drawingComponentId"])
            {
                if ("GIF" == (string)drawingUnits0[i]["drawingResources"][0]["resourceType"])
                {
                    StringTable.AssetType = (string)drawingUnits0[i]["drawingResources"][0]["resourceType"];
                    StringTable.AssetBundleURL = (string)drawingUnits0[i]["drawingResources"][0]["resourceUrl"];
                }
            }
            else if ("2_list" == (string)drawingUnits0[i]["drawingComponentId"])
            {
                JsonData drawingUnits2_list = drawingUnits0[i]["drawingUnits"];
                if (drawingUnits2_list.Count > 0)
                {
                    bHaveGifBtn = true;
                }
                print("如果主题部件ID为2_list为按钮列表组件");
                for (int j = 0; j < drawingUnits2_list.Count; j++)
                {
                    if ("IMG" == (string)drawingUnits2_list[j]["drawingResources"][0]["resourceType"])
                    {
                        string ImageButtonUrl = (string)drawingUnits2_list[j]["drawingResources"][0]["resourceUrl"];
                        // The link is always taken from the second resource of an IMG entry.
                        string ImageButtonLink = (string)drawingUnits2_list[j]["drawingResources"][1]["resourceUrl"];
                        if (ImageButtonUrl != null)
                        {
                            GifLinkBtnPanel panel = UIManagerController.GetInstance.GifButtonPanel.GetComponent<GifLinkBtnPanel>();
                            if (panel != null)
                            {
                                panel.SetGifBtnEnableAndClear(true);
                            }
                            StartCoroutine(DownloadGifButton(j, ImageButtonUrl, ImageButtonLink));
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 获取视频的原始大小
    /// </summary>
    public void GetVideoSize()
    {
        //如果是视频模板
        if ("1" == StringTable.hadBeenInstancedTemID || "2" == StringTable.hadBeenInstancedTemID)
        {
            // Only video templates. Each VIDEO resource of a component "0" unit overwrites the
            // sizes, so the last one wins.
            JsonData jsondata = JsonMapper.ToObject(StringTable.jsonStr);
            JsonData drawingUnits0 = jsondata["data"]["drawingModule"]["drawingUnits"];
            for (int i = 0; i < drawingUnits0.Count; i++)
            {
                if ("0" == (string)drawingUnits0[i]["drawingComponentId"])
                {
                    JsonData drawingUnits1 = drawingUnits0[i]["drawingResources"];
                    for (int j = 0; j < drawingUnits1.Count; j++)
                    {
                        if ("VIDEO" == (string)drawingUnits1[j]["resourceType"])
                        {
                            int video_width = drawingUnits1[j]["serviceProps"]["width"].ToString().ToInt();
                            int video_height = drawingUnits1[j]["serviceProps"]["height"].ToString().ToInt();
                            StringTable.video_scale.width = video_width;
                            StringTable.video_scale.height = video_height;
                            // Square counts as horizontal. 1920x1080 gives horizontal, aspect
                            // 0.5625 and portraitAspect about 1.778. The float casts make these
                            // float divisions, so a zero size gives Infinity or NaN instead of an
                            // exception.
                            StringTable.video_scale.isHorizontal = video_width > video_height ? true : video_width == video_height ? true : false;
                            StringTable.video_scale.aspect = (float)video_height / video_width;
                            StringTable.video_scale.portraitAspect = (float)video_width / video_height;
                        }
                    }
                }
            }
        }
    }
    //停止加载
    public void StopLoading()
    {
        // Drops the pending model callback and the VideoToca handlers, then stops every coroutine
        // this component started. Clearing requesting lets a later video download begin.
        ModelTempBehaviour.modelinstancebackdel = null;
        EventManager<int>.RemoveEvent(EventType.VideoToca);
        base.StopAllCoroutines();
        requesting = false;
    }

    /// <summary>
    /// 资源解析
    /// </summary>
    void GetWebResources()
    {
        // Walks the units and dispatches on drawingComponentId: "0" is the video, "2_list" the
        // buttons, "1" the logo and "4" web pages. It runs after a model is instantiated, so the
        // coroutines it starts can find the new ImageTarget.
        print("开始下载网络资源");
        JsonData jsondata = JsonMapper.ToObject(StringTable.jsonStr);
        JsonData drawingUnits0 = jsondata["data"]["drawingModule"]["drawingUnits"];

        for (int i = 0; i < drawingUnits0.Count; i++)
        {
            //如果主题部件ID是0
            if ("0" == (string)drawingUnits0[i]["drawingComponentId"])
            {
                print("主题部件ID为0为视频展示组件");
                if ("IMG" == (string)drawingUnits0[i]["drawingResources"][0]["resourceType"])
                {
                    // When the first resource is the preview image, the video is the second.
                    Video_Url = (string)drawingUnits0[i]["drawingResources"][1]["resourceUrl"];
                }
                else
                {
                    Video_Url = (string)drawingUnits0[i]["drawingResources"][0]["resourceUrl"];
                }
                print("下载视频");
                //将视频下载保存到文件夹
                StartCoroutine("DownloadAndSaveVideo");
            }
            //如果主题部件ID是2
            else if ("2_list" == (string)drawingUnits0[i]["drawingComponentId"])
            {
                print("下载按钮");
                JsonData drawingUnits2 = drawingUnits0[i]["drawingUnits"];
                print("如果主题部件ID为2为按钮列表组件");
                for (int j = 0; j < drawingUnits2.Count; j++)
                {
                    if ("IMG" == (string)drawingUnits2[j]["drawingResources"][0]["resourceType"])
                    {
                        string ImageButtonUrl = (string)drawingUnits2[j]["drawingResources"][0]["resourceUrl"];
                        string ImageButtonLink = (string)drawingUnits2[j]["drawingResources"][1]["resourceUrl"];
                        if (ImageButtonUrl != null)
                        {
                            StartCoroutine(DownloadImageButton(j, ImageButtonUrl, ImageButtonLink));
                        }
                    }
                    else
                    {
                        // A non-IMG first resource means the order is swapped: the image is second
                        // and the link first.
                        string ImageButtonUrl = (string)drawingUnits2[j]["drawingResources"][1]["resourceUrl"];
                        string ImageButtonLink = (string)drawingUnits2[j]["drawingResources"][0]["resourceUrl"];
                        if (ImageButtonUrl != null)
                        {
                            StartCoroutine(DownloadImageButton(j, ImageButtonUrl, ImageButtonLink));
                        }
                    }
                }
            }
            //如果主题部件ID是1
            else if ("1" == (string)drawingUnits0[i]["drawingComponentId"])
            {
                JsonData drawingUnits1_2 = drawingUnits0[i]["drawingResources"][0];

                // Count is the number of properties on the resource object, so an empty object
                // skips the logo.
                if (drawingUnits1_2.Count > 0)
                {
                    string logoUrl = (string)drawingUnits1_2["resourceUrl"];
                    string saveUrl = LogoImageFilePath();
                    // Reuses the cached logo. Otherwise the logo is downloaded, written to the
                    // cache and then loaded from it.
                    if (File.Exists(saveUrl))
                    {
                        string url = "file:///" + saveUrl;
                        StartCoroutine(LoadingLogoImageToMaterial(url));

                    }
                    else
                    {
                        StartCoroutine(SaveLogoResourcesToLocalPath(logoUrl));
                    }
                }
            }
            //如果主题部件ID是4,内容部件为网页
            else if ("4" == (string)drawingUnits0[i]["drawingComponentId"])
            {
                JsonData drawingUnits4 = drawingUnits0[i]["drawingResources"];
                for (int j = 0; j < drawingUnits4.Count; j++)
                {
                    JsonData unit = drawingUnits4[j];
                    if ("WEB" == unit["resourceType"].ToString())
                    {
                        string url = unit["resourceUrl"].ToString();
                        // Every WEB resource of a component "4" unit is opened, not only the
                        // first.
                        UIManagerController.GetInstance.OpenWebLink(url);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 下载保存Logo资源到本地
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator SaveLogoResourcesToLocalPath(string url)
    {
        // Any error shows the fallback logo. On success the bytes are cached and then loaded
        // through the same file path a later scan uses.
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("下载logo资源出错：" + www.error);
            ShowLogo(RalnorixLogo);
        }
        else
        {
            byte[] contentBytes = www.bytes;
            string filePath = LogoImageFilePath();
            CreateFile(filePath, contentBytes);
            StartCoroutine(LoadingLogoImageToMaterial("file:///" + filePath));
        }
    }

    IEnumerator DownloadImageButton(int buttonIndex, string ImageButtonUrl, string ImageButtonLink)
    {
        // The link slot is set before the download, so a button keeps its link even when the image
        // fails.
        switch (buttonIndex)//判断按钮的超链接
        {
            case 0:
                StringTable.ImageButtonLink_0 = ImageButtonLink;
                break;
            case 1:
                StringTable.ImageButtonLink_1 = ImageButtonLink;
                break;
            case 2:
                StringTable.ImageButtonLink_2 = ImageButtonLink;
                break;
            case 3:
                StringTable.ImageButtonLink_3 = ImageButtonLink;
                break;
            case 4:
                StringTable.ImageButtonLink_4 = ImageButtonLink;
                break;
            case 5:
                StringTable.ImageButtonLink_5 = ImageButtonLink;
                break;
            default:
                Debug.Log("while()语句出错，buttoncount的值大于6");
                break;
        }

        // Always downloads; an existing cached image is overwritten on success.
        WWW www = new WWW(ImageButtonUrl);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
            yield break;
        }


        byte[] contentBytes = www.bytes;
        string filePath = ImageFilePath(buttonIndex); //本地文件地址

        CreateFile(filePath, contentBytes); //以二进制的方式写到文件夹中 将图片写到指定的路径文件夹下
        GameObject imagetarget = GameObject.FindGameObjectWithTag("ImageTarget");
        if (imagetarget == null)
        {
            Debug.LogError("ImageTarget == null");
            yield break;
        }
        // The template must contain "link/others/button<index>" with a renderer on its first
        // child.
        Transform Transform_button = imagetarget.transform.Find("link/others/button" + buttonIndex.ToString());
        Transform_button.gameObject.SetActive(true);//激活按钮的按键

        Transform_button.GetChild(0).GetComponent<Renderer>().material.mainTexture = www.texture;//给按钮贴上图片

    }

    /// <summary>
    /// Like DownloadImageButton but for the GIF panel, which has five slots, 0 to 4.
    /// </summary>
    IEnumerator DownloadGifButton(int buttonIndex, string ImageButtonUrl, string ImageButtonLink)
    {
        switch (buttonIndex)//判断按钮的超链接
        {
            case 0:
                StringTable.GifButtonLink_0 = ImageButtonLink;
                break;
            case 1:
                StringTable.GifButtonLink_1 = ImageButtonLink;
                break;
            case 2:
                StringTable.GifButtonLink_2 = ImageButtonLink;
                break;
            case 3:
                StringTable.GifButtonLink_3 = ImageButtonLink;
                break;
            case 4:
                StringTable.GifButtonLink_4 = ImageButtonLink;
                break;
           
            default:
                Debug.Log("while()语句出错，buttoncount的值大于5");
                break;
        }

        if (System.IO.File.Exists(ImageButtonUrl))
        {
            //在更新时 点击按钮跳出，导致有时按钮图片没有下载成功 
        }
        else
        {
            WWW www = new WWW(ImageButtonUrl);
            yield return www;
            if (www.error != null)
            {
                Debug.Log(www.error);
                yield break;
            }


            byte[] contentBytes = www.bytes;
            string filePath = GifBtnFilePath(buttonIndex); //本地文件地址
            print(filePath);
            CreateFile(filePath, contentBytes); //以二进制的方式写到文件夹中

            GifLinkBtnPanel gifLinkBtnPanel = UIManagerController.GetInstance.GifButtonPanel.GetComponent<GifLinkBtnPanel>();
            if (buttonIndex < 5)
            {
                // The sprite covers the whole texture with its pivot at the bottom-left corner.
                // The index bound matches the five link slots above.
                Sprite spr = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
                gifLinkBtnPanel.listImages[buttonIndex].sprite = spr;
                gifLinkBtnPanel.listImages[buttonIndex].gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Guards DownloadAndSaveVideo against running twice at once; it is cleared when the coroutine
    /// ends and by StopLoading.
    /// </summary>
    private bool requesting = false;
    private WWW www;
    /// <summary>
    /// On failure the sensor cache is deleted; on success the video is written and the player
    /// pointed at it. Either way the controller is enabled again, playback starts after one second
    /// and the loading panel closes.
    /// </summary>
    IEnumerator DownloadAndSaveVideo()
    {
        if (!requesting)
        {
            www = new WWW(Video_Url);//下载视频
            requesting = true;
            yield return www;
            if (www.error != null)
            {
                DeleteCache();
            }
            else
            {
                byte[] contentBytes = www.bytes;
                string filePath = VideoFilePath();

                CreateFile(filePath, contentBytes);
                //用作视频的url
                var videoPath = VideoPlayPath();
                Debug.Log("将视频文件写到文件夹中,格式为sensorID_Video.mp4");
                GameObject imagetarget = GameObject.FindGameObjectWithTag("ImageTarget");
                if (imagetarget != null)
                {
                    imagetarget.GetComponentInChildren<VideoPlaybackBehaviour>().setVideo_Mpath(videoPath); //设置视频路径
                }
            }
            GameObject.Find("ARCamera").GetComponent<VideoPlaybackController>().enabled = true; //开启视频脚本
            StartCoroutine(PlayVideoAfterOneSecond()); //视频同步后播放视频
            UIManagerController.GetInstance.loadingPanel.SetActive(false); //关闭下载界面的canvas
            requesting = false;
        }
    }


    /// <summary>
    /// A failed load shows the fallback texture rather than leaving the previous logo.
    /// </summary>
    IEnumerator LoadingLogoImageToMaterial(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("服务器上没有Logo：" + www.error);
            ShowLogo(RalnorixLogo);
        }
        else
        {
            ShowLogo(www.texture);
        }
    }
    /// <summary>
    /// The logo goes on the "Cylinder001" child of the first "head" found under the first
    /// ImageTarget. When any of these is missing, nothing happens.
    /// </summary>
    private void ShowLogo(Texture2D texture)
    {
        GameObject go = GameObject.FindGameObjectWithTag("ImageTarget");
        if (go != null)
        {
            GameObject heado = FindHeadObj(go.transform);
            if (heado != null)
            {
                Transform Cylinder = heado.transform.FindChild("Cylinder001");
                if (Cylinder != null)
                    Cylinder.GetComponent<Renderer>().material.mainTexture = texture;
            }
        }
    }
    /// <summary>
    /// Depth-first: a "head" that is a direct child wins over deeper ones, and tf itself is never
    /// matched.
    /// </summary>
    public GameObject FindHeadObj(Transform tf)
    {
        Transform tmpTF = tf.FindChild("head");
        if (tmpTF != null)
        {
            return tmpTF.gameObject;
        }
        foreach (Transform t in tf)
        {
            GameObject found = FindHeadObj(t);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
    /// <summary>
    /// 加载视频等待一秒后播放协程
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayVideoAfterOneSecond()
    {
        yield return new WaitForSeconds(1);//等待一秒
        GetComponent<VideoPlayer>().PlayVideo();
    }
    #endregion

    #region 加载AssetBundle
    /// <summary>
    /// The prefab comes from the in-memory dictionary, the cached bundle file or the remote URL, in
    /// that order. It is then instantiated as the new ImageTarget and the follow-up UI and
    /// resources are set up.
    /// </summary>
    IEnumerator LoadAssetBundleAssetAndInstance()
    {
        GameObject model = null;
        if (obj_modelDic.ContainsKey(NeedToInstanceModel))
        {
            model = obj_modelDic[NeedToInstanceModel];
        }
        else
        {

            //如果自定义模型地址为空
            if (StringTable.AssetBundleURL == null)
            {
                Debug.LogError("服务器返回资源路径错误！！！");
                yield break;
            }

            //本地模型地址
            string modelpath = ModelFilePath();

            if (System.IO.File.Exists(modelpath))
            {
                www = new WWW("file:///" + modelpath);
                yield return www;
                if (www.error != null)
                {
                    this.DeleteCache();
                    // The exception ends the coroutine, so nothing below runs for this load.
                    throw new Exception("WWW download had an error: 访问资源路径：" + StringTable.AssetBundleURL + www.error);
                }
                AssetBundle myAssetBundle = www.assetBundle;
                AssetBundleRequest request = myAssetBundle.LoadAssetAsync(NeedToInstanceModel, typeof(GameObject)); //创建资源束请求
                yield return request;
                model = request.asset as GameObject; //获取到了
                obj_modelDic.Add(NeedToInstanceModel, model);
                // Unload(false) frees the bundle but keeps loaded assets, so the prefab in the
                // dictionary stays usable.
                myAssetBundle.Unload(false); //保存了这个模型的文件，没有必要再去加载，释放内存
            }
            else
            {
                www = new WWW(StringTable.AssetBundleURL);
                yield return www;
                if (www.error != null)
                {
                    this.DeleteCache();
                    throw new Exception("WWW download had an error: 访问资源路径：" + StringTable.AssetBundleURL + www.error);
                }

                //下载了，然后进行二进制流写入本地文件
                byte[] contentBytes = www.bytes;
                // The bytes are cached before the bundle is read, so the next load of this sensor
                // uses the file branch.
                CreateFile(modelpath, contentBytes);
                //写入完成后，将数据加载到内存保存成游戏
                AssetBundle myAssetBundle = www.assetBundle;
                AssetBundleRequest request = myAssetBundle.LoadAssetAsync(NeedToInstanceModel, typeof(GameObject)); //创建资源束请求
                yield return request;
                model = request.asset as GameObject; //获取到了
                obj_modelDic.Add(NeedToInstanceModel, model);
                myAssetBundle.Unload(false); //保存了这个模型的文件，没有必要再去加载，释放内存
            }
        }

        if (model == null)
        {
            Debug.LogError("加载模型失败！！！");
            yield break;
        }

        //实例化模型
        GameObject myInstanceObj = Instantiate(model);
        myInstanceObj.tag = "ImageTarget";
        myInstanceObj.transform.SetParent(this.transform, false);

        // The prefab's own transform is saved before the vertical override, so later scaling can
        // return to the original values.
        StringTable.modle_transform.modle_pos = myInstanceObj.transform.localPosition;
        StringTable.modle_transform.modle_rote = myInstanceObj.transform.localEulerAngles;
        StringTable.modle_transform.modle_scale = myInstanceObj.transform.localScale;
        if (StringTable.isModelVertical)
        {
            myInstanceObj.transform.localRotation = new Quaternion(0, -180, 0, 0);
            StringTable.modle_transform.modle_rote = new Vector3(0, -180, 0);
            myInstanceObj.transform.localPosition = new Vector3(0, 0, 0);
        }
        StringTable.isTakephotoButtonShow = true;
        UIManagerController.GetInstance.loadingPanel.SetActive(false);//关闭加载面板

        GetWebResources();//下载模板所需的额外资源

        //模型加载的委托回调 为了保证扫描显示相机所需要的数据，主要是摄像机机和模型中心点位置的偏移
        if (ModelTempBehaviour.modelinstancebackdel != null)
        {
            // The callback runs once and is cleared, so a later load does not call it again unless
            // it is registered anew.
            ModelTempBehaviour.modelinstancebackdel(myInstanceObj);
            ModelTempBehaviour.modelinstancebackdel = null;
        }
        //开启录像按钮
        if (UIManagerController.GetInstance.takePhotoBtn != null && !StringTable.IsShareingPhoto)
        {
            UIManagerController.GetInstance.RecordSupportEnableVideoButton(true);
        }
        DepthMask.SetActive(false);//深度遮罩关闭
        ShowModule(model.name.ToLower());

        if (StringTable.isRedpackActivity)
        {
            RedpackActivityConfig(myInstanceObj);
        }
        if (StringTable.isGuide || StringTable.isGuideScan)
        {
            //目地是防止GuideEnding中abtest为null
            GuideNewManager guideNew = UIManagerController.GetInstance.GuideNewPanel.GetComponent<GuideNewManager>();
            // Only when the guide isn't active does the model get registered and the
            // re-recognition button shown; guide step 3 opens either way.
            if (!guideNew.ActiveGuide())
            {
                GetComponent<ModelTempBehaviour>().ModelInstanceBack(myInstanceObj);
                UIManagerController.GetInstance.restartRecoBtn.SetActive(true);//通过abtest，使图片识别按钮显示
            }
            guideNew.OnlyOpenGuideIndex(3);
        }
    }

    /// <summary>
    /// Hides the capture and reset buttons. When the model has Animation components, the first
    /// clip's length drives a countdown, and at its end the model is hidden and the reward view's
    /// "scaleOne" tween restarts.
    /// </summary>
    private void RedpackActivityConfig(GameObject obj)
    {
        UIManagerController uiManager = UIManagerController.GetInstance;
        uiManager.takePhotoBtn.SetActive(false);
        uiManager.takePhotoBtnOnOther.SetActive(false);
        uiManager.takeVideoStartBtn.SetActive(false);
        uiManager.restartRecoBtn.SetActive(false);
        uiManager.shuaxinModelBtn.SetActive(false);

        if (obj != null)
        {
            Animation[] anim = obj.GetComponentsInChildren<Animation>();
            if (anim != null && anim.Length > 0)
            {
                float aniTime = anim[0].clip.length;
                uiManager.HongbaoGif.SetActive(true);
                StartCoroutine(HongbaoTimer(aniTime));

                Singleton<TimerMngr>.Instance.Create(() =>
                {
                    GameObject actor = GameObject.FindGameObjectWithTag("ImageTarget");
                    if (null != actor)
                    {
                        actor.SetActive(false);
                    }
                    uiManager.HongbaoB.SetActive(true);
                    uiManager.HongbaoGif.SetActive(false);
                    uiManager.HongbaoTimerText.gameObject.SetActive(false);
                    DG.Tweening.DOTweenAnimation hongbaoAniB = uiManager.HongbaoB.GetComponent<DG.Tweening.DOTweenAnimation>();
                    hongbaoAniB.DORestartById("scaleOne");

                }, true).Start(aniTime);
            }
        }

    }
    private IEnumerator HongbaoTimer(float aniTime)
    {
        // Floors the length: 3.7 s gives 3. The text shows 3 at once, then 3, 2 and 1 after each
        // following second, so it ends after 3 s.
        int time = Mathf.FloorToInt(aniTime);
        UIManagerController.GetInstance.HongbaoTimerText.text = "红包还有<size= 28> " + time + "</size> 秒降临";

        for (int i = time; i > 0; i--)
        {
            yield return new WaitForSeconds(1);

            UIManagerController.GetInstance.HongbaoTimerText.text = "红包还有<size= 28> " + i + "</size> 秒降临";
        }
    }

    /// <summary>
    /// 加载动画gif图
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadGifPicture()
    {
        if (string.IsNullOrEmpty(StringTable.AssetBundleURL))
        {
            Debug.LogError("服务器返回资源路径错误！！！");
            yield break;
        }
        //隐藏loading页面显示出gif图
        UIManagerController.GetInstance.GifRawImage.GetComponent<RawImage>().color = new Color(1, 1, 1, 0.01f);
        UIManagerController.GetInstance.GifPanel.SetActive(true);

        string url = string.Empty;
        url = File.Exists(GifPictureFilePath()) ? GifPictureFilePath() : StringTable.AssetBundleURL;
        yield return StartCoroutine(m_uniGifImage.SetGifFromUrlCoroutine(url, true));//缓存到本地了
        // Loaded: the placement that waited for it runs, off-card (GifToca) when the picture was
        // lost meanwhile, else on the picture (GifToReset, not yet registered on a first load).
        GameObject gif = UIManagerController.GetInstance.GifRawImage;
        if (!StringTable.isGifTuoka)
        {
            EventManager<GameObject>.AddEvent(EventType.GifToReset, GetComponent<ModelTempBehaviour>().GifRecognitionBack);
        }
        EventManager<GameObject>.TriggerEvent(EventType.GifToca, gif);
        EventManager<GameObject>.RemoveEvent(EventType.GifToca);
        EventManager<GameObject>.TriggerEvent(EventType.GifToReset, gif);
        EventManager<GameObject>.RemoveEvent(EventType.GifToReset);
        // Shown, as the share pages' CancelShare restores them: the capture buttons, and the link
        // button when the GIF has link buttons.
        if (!StringTable.IsShareingPhoto)
        {
            UIManagerController.GetInstance.RecordSupportEnableVideoButton(true);
            UIManagerController.GetInstance.gifLinkBtn.SetActive(bHaveGifBtn);
        }
    }

    #endregion

    #region 加载Obj模型

    /// <summary>
    /// The cached branch loads the file straight into an "ObjModelTemp" instance. Otherwise each
    /// comma-separated URL is downloaded into the sensor folder and the .obj is loaded afterwards.
    /// The rest mirrors the asset bundle path, without the dictionary cache.
    /// </summary>
    IEnumerator LoadObjModel()
    {
        GameObject model = null;

        //如果自定义模型地址为空
        if (StringTable.AssetBundleURL == null)
        {
            Debug.LogError("服务器返回资源路径错误！！！");
            yield break;
        }

        string modelpath = ObjModelFilePath();
        if (System.IO.File.Exists(modelpath))
        {
            UnityEngine.Object prefab = Resources.Load("ObjModelTemp", typeof(GameObject));
            GameObject objModel = (GameObject)Instantiate(prefab);
            if (objModel != null)
            {
                Debug.Log(modelpath);
                objModel.GetComponent<OBJ>().StartLoad(modelpath);
                model = objModel;
            }
        }
        else
        {
        // The OBJ resource URL is a comma-separated list, and the file containing ".obj" names the
        // model. The model is loaded only after the loop has written every entry, so the .obj and
        // its companion files must all be in the cache first.
        string[] objURLs = StringTable.AssetBundleURL.Split(',');//以逗号,分割

        //去除下载地址中为空的地址的索引
        int startIndex = 0;
        // startIndex counts empty entries seen so far. For ",,a.obj,a.mtl" it is 2 when a.obj is
        // reached, so a failure there aborts the load.
        for (int i = 0; i < objURLs.Length; i++)
        {
            if (string.IsNullOrEmpty(objURLs[i]))
            {
                startIndex++;
                continue;
            }



            if (objURLs[i].Contains(".obj"))
            {
                ObjModelName = objURLs[i].Substring(objURLs[i].LastIndexOf('/') + 1);
            }
            string fileName = objURLs[i].Substring(objURLs[i].LastIndexOf('/') + 1);
            // Skips names that resolve outside the sensor folder; ".." resolves to FileCache
            // itself and is skipped.
            if (!IsInsideFolder(Application.persistentDataPath + "/FileCache/" + sensorID + "/" + fileName, Application.persistentDataPath + "/FileCache/" + sensorID))
            {
                Debug.LogError("服务器返回资源路径错误: " + objURLs[i]);
                continue;
            }




            www = new WWW(objURLs[i]);
            yield return www;

            if (www.error != null)
            {
                // Only a failure on the first non-empty URL aborts the load. A later failure
                // writes nothing and the next entry is downloaded.
                if (i == startIndex)
                {
                        this.DeleteCache();
                    throw new System.Exception("WWW download had an error: 访问资源路径：" + objURLs[i] + www.error);
                }
                continue;
            }
            string objFilePath = Application.persistentDataPath + "/FileCache/" + sensorID + "/" + fileName;
            byte[] contentBytes = www.bytes;
            CreateFile(objFilePath, contentBytes);//obj模型文件的下载
        }

        //最后一个文件下载完写入文件后 将模型加载出来 
        //实例化
        UnityEngine.Object prefab = Resources.Load("ObjModelTemp");
        GameObject objModel = (GameObject)Instantiate(prefab);
        if (objModel != null)
        {
            Debug.Log(ObjModelFilePath());
            objModel.GetComponent<OBJ>().StartLoad(ObjModelFilePath());
            model = objModel;
        }
        }
        if (model == null)
        {
            Debug.LogError("加载模型失败！！！");
            yield break;
        }

        // The tag is what every FindGameObjectWithTag("ImageTarget") lookup in this class relies
        // on.
        model.tag = "ImageTarget";
        model.transform.SetParent(this.transform, false);

      
//存起来是为了某种模板实例化之后，缩放的时候，倍数下载原始大小
        StringTable.modle_transform.modle_pos = model.transform.localPosition;
        StringTable.modle_transform.modle_rote = model.transform.localEulerAngles;
        StringTable.modle_transform.modle_scale = model.transform.localScale;
        if (StringTable.isModelVertical)
        {
            model.transform.localRotation = new Quaternion(0, -180, 0, 0);
            StringTable.modle_transform.modle_rote = new Vector3(0, -180, 0);
            model.transform.localPosition = new Vector3(0, 0, 0);
        }
        StringTable.isTakephotoButtonShow = true;
        UIManagerController.GetInstance.loadingPanel.SetActive(false);//关闭加载面板

        GetWebResources();//下载模板所需的额外资源

        //模型加载的委托回调
        if (ModelTempBehaviour.modelinstancebackdel != null)
        {
            ModelTempBehaviour.modelinstancebackdel(model);
            ModelTempBehaviour.modelinstancebackdel = null;
        }
        //开启录像按钮
        if (UIManagerController.GetInstance.takePhotoBtn != null && !StringTable.IsShareingPhoto)
        {
            UIManagerController.GetInstance.RecordSupportEnableVideoButton(true);
        }
        DepthMask.SetActive(false);//深度遮罩关闭
        // Uses the instance's lower-cased name, which ShowModule compares with its cases.
        ShowModule(model.name.ToLower());

        if (StringTable.isGuide || StringTable.isGuideScan)
        {
            //目地是防止GuideEnding中abtest为null
            GuideNewManager guideNew = UIManagerController.GetInstance.GuideNewPanel.GetComponent<GuideNewManager>();
            if (!guideNew.ActiveGuide())
            {
                GetComponent<ModelTempBehaviour>().ModelInstanceBack(model);
                UIManagerController.GetInstance.restartRecoBtn.SetActive(true);//通过abtest，使图片识别按钮显示
            }
            guideNew.OnlyOpenGuideIndex(3);
        }
    }
    private void ShowModule(string name)
    {
        // The lower-cased model name selects extra scene setup. "zenrazo" requires the child path
        // Zenrazo_anim/chanyong to exist.
        switch (name)
        {
            case StringTable.Bobing_Model:
                UIManagerController.GetInstance.BobingUiPanle.SetActive(true);
                UIManagerController.GetInstance.OnInitBobingUI();
                break;
            case StringTable.Antmodel_Model:
                DepthMask.SetActive(true);
                break;
            case "zenrazo":
                if (Camera.main.GetComponent<HighlightingEffect>() == null)
                {
                    // Adds HighlightingEffect only once per camera.
                    Camera.main.gameObject.AddComponent<HighlightingEffect>();
                }
                GameObject go = GameObject.FindGameObjectWithTag("ImageTarget");
                // FindChild returns null when the path is missing, and then .gameObject throws.
                GameObject goChanyong = go.transform.FindChild("Zenrazo_anim/chanyong").gameObject;
                goChanyong.AddComponent<HudieManager>();
                break;
            default:
                break;
        }

    }
    #endregion

    /// <summary>
    /// 判断实例化出来的模型是否为当前需要实例化出来的模型，因为有些模型会重复使用
    /// </summary>
    /// <returns><c>true</c>, if model was judged, <c>false</c> otherwise.</returns>
    /// <param name="name">Name.</param>
    public bool JudgeModel(string name)
    {
        // Matches Unity's clone naming: "car" matches an object named "car(Clone)". Renamed
        // instances are not found.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("ImageTarget");
        foreach (var item in objs)
        {
            if (item.name == name + "(Clone)")
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 判断实例化出来的模型是否为当前需要实例化出来的模型，因为有些模型会重复使用
    /// </summary>
    /// <returns><c>true</c>, if model was judged, <c>false</c> otherwise.</returns>
    /// <param name="names">Names.</param>
    public bool JudgeModel(params string[] names)
    {
        // A call with exactly one string binds to the single-name overload; this one takes two or
        // more names, or an array.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("ImageTarget");
        foreach (var item in objs)
        {
            for (int i = 0; i < names.Length; i++)
            {
                if (item.name == names[i] + "(Clone)")
                {
                    return true;
                }
            }
        }
        return false;
    }


    public void ClearModelData()
    {
        // The next asset bundle load then reads the cached file or downloads it again.
        obj_modelDic.Clear();
    }
    private void EveryplayReadyForRecording(bool bReady)
    {
        if (bReady)
        {
            // Records at 30 fps with motion factor 1 and at most 15 seconds.
            Everyplay.SetTargetFPS(30);
            Everyplay.SetMotionFactor(1);
            Everyplay.SetMaxRecordingSecondsLength(15);
        }
        else
        {
            Debug.LogWarning("Not Ready To Record");
        }

    }

    public void MyStartCoroutine(string methName)
    {
        // Starting by name allows StopAllCoroutines or StopCoroutine with the same name to end it;
        // the method can take no argument this way.
        StartCoroutine(methName);
    }

}
