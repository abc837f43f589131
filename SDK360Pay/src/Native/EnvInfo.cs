/*
 * Native environment struct for SDK360_Init. It uses sequential Unicode layout with 1-byte
 * packing, so the size, a 128-character app id and the 64-bit qid follow each other without
 * padding.
 */
using System.Runtime.InteropServices;

namespace SDK360Pay.Native
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    internal struct EnvInfo
    {
        /// <summary>
        /// 为初始化分配的数据结构大小
        /// </summary>
        public uint dwSize;

        /// <summary>
        /// 应用id
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string wszAppId;

        /// <summary>
        /// 用户的qid
        /// </summary>
        public ulong u64Qid;
    }
}
