using System;
using Dallerel.YasnaLoggerCore;
using Microsoft.Rms.UI.Navigation.Pos.Globals;

namespace Dallerel.Models.Common
{
    /// <summary>The callback handed to host actions: a failed action is logged.</summary>
    public class YasnaCallBack : IActionCallback
    {
        public void Completed(Exception error)
        {
            if (error != null)
                LogHelper.Instance.GetSmartSession(nameof(YasnaCallBack)).LogException(error);
        }
    }
}
