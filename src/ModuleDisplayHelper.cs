/*
 * Asks the POS content actions to show the car display for an ID and its data, passing a fresh
 * YasnaCallBack. Any exception is logged under this class's session instead of propagating.
 */
using System;
using Microsoft.Rms.UI.Navigation.Pos.Globals;
using Dallerel.YasnaLoggerCore;
using Dallerel.Models.Common;

namespace Dallerel.Helper.MicrosoftHelper
{
    public class ModuleDisplayHelper
    {
        public static void ShowCarDisplay(int id,string data)
        {
            try
            {
              Actions.POSContent.ShowCarDisplay.Execute(new YasnaCallBack(),id,data);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.GetSmartSession(nameof(ModuleDisplayHelper)).LogException(nameof(ShowCarDisplay),ex);
            }
        }
    }
}
