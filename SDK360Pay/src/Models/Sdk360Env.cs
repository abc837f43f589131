/*
 * Holds the app id and user qid for SDK initialization and converts them to and from the native
 * environment struct that SDK360_Init receives.
 */
using System.Runtime.InteropServices;

using SDK360Pay.Native;

namespace SDK360Pay.Models
{
    public class Sdk360Env
    {
        public string AppId { get; set; }
        public ulong Qid { get; set; }

        internal void CopyFromEnvInfo(EnvInfo envInfo)
        {
            AppId = envInfo.wszAppId;
            Qid = envInfo.u64Qid;
        }

        internal EnvInfo ToEnvInfo()
        {
            var envInfo = new EnvInfo();
            // dwSize carries the marshaled size of EnvInfo, which is what the struct's size field
            // holds.
            envInfo.dwSize = (uint)Marshal.SizeOf(typeof(EnvInfo));
            envInfo.wszAppId = AppId;
            envInfo.u64Qid = Qid;
            return envInfo;
        }
    }
}
