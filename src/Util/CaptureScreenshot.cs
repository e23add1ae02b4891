using System.Collections;
using System.IO;
using UnityEngine;

namespace Util
{
    public class CaptureScreenshot : MonoBehaviour
    {
        public static CaptureScreenshot ins;
        public static void Init(GameObject go)
        {
            debug.log(Application.persistentDataPath);
            ins = go.AddComponent<CaptureScreenshot>();
        }

        /// <summary>
        /// 自行命名
        /// </summary>
        /// <param name="_name"></param>
        public void CaptureScreenshots(string _name = "")
        {
            if (_name == string.Empty)
            {
                _name = TimesUtil.GetCurTime();
            }

            int Type = 0;
#if UNITY_EDITOR_WIN
            Type = 0;
#elif UNITY_STANDALONE_WIN
            Type = 1;
#elif UNITY_ANDROID
                    Type = 2;
#endif
            if (Type == 0)
            {
                StartCoroutine(EditorCutImage(_name));
            }
            else if (Type == 1)
            {
                StartCoroutine(PcCutImage(_name));
            }
            else if (Type == 2)
            {
                StartCoroutine(AndroidCutImage(_name));
            }
        }

        #region 图片获取与保存
        /// <summary>
        /// 保存地址
        /// </summary>  
        static string CollectPata = PathConfig.Logs;



        /// <summary>
        /// IOS 安卓 根据需求路径
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string Paths(string name)
        {
            string path = string.Format("{0}/{1}", CollectPata, name);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return string.Format("{0}/{1}.png", path, name);
        }


        /// <summary>
        /// 编辑器截图
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IEnumerator EditorCutImage(string name)
        {
            yield return new WaitForEndOfFrame();
            string path = Paths(name);
            ScreenCapture.CaptureScreenshot(path);
        }

        /// <summary>
        /// PC截图
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IEnumerator PcCutImage(string name)
        {
            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
            yield return new WaitForEndOfFrame();
            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            tex.Apply();
            yield return tex;
            byte[] bytes = tex.EncodeToPNG();
            Destroy(tex);

            string path = Paths(name);
            File.WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// 安卓截图
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IEnumerator AndroidCutImage(string name)
        {
            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
            yield return new WaitForEndOfFrame();
            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            tex.Apply();
            yield return tex;
            byte[] bytes = tex.EncodeToPNG();
            Destroy(tex);

            string AllPtah = Paths(name);
            File.WriteAllBytes(AllPtah, bytes);
        }
        #endregion
    }
}
