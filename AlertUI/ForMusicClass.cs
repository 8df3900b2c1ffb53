/*
 * Holds one static music on/off flag, false until something sets it.
 */
using System.Windows;

namespace AlertUI
{
    /// <summary>
    /// 拿來讓外層呼call帶入json中音樂是否開啟
    /// </summary>
    class ForMusicClass
    {
        public static bool Music = false;
    }
}
