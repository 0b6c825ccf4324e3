using System.Collections.Generic;

namespace BandwidthGuard
{
    /// <summary>
    /// 网速表情参数
    /// </summary>
    public class FlickerConfig
    {
        /// <summary>
        /// 显示频率
        /// </summary>
        public int ShowSpan;
        /// <summary>
        /// 隐藏频率
        /// </summary>
        public int HideSpan;

        /// <summary>
        /// 下载速度配置项列表
        /// </summary>
        public List<FlickerConfigItem> DownloadConfig;
        /// <summary>
        /// 上传速度配置项列表
        /// </summary>
        public List<FlickerConfigItem> UploadConfig;
    }

    /// <summary>
    /// 网速表情参数配置项
    /// </summary>
    public class FlickerConfigItem
    {
        /// <summary>
        /// 速度 kb/s
        /// </summary>
        public int Speed;
        /// <summary>
        /// 表情个数
        /// </summary>
        public int Count;
    }
};
