/*
 * Exposes native PocketOutlook.dll functions through P/Invoke. CheckHRESULT turns a failing
 * HRESULT into an exception.
 */
using System;
using System.Runtime.InteropServices;

namespace AvtoService
{
    class PocketOutlook
    {
        [DllImport("PocketOutlook.dll", EntryPoint = "PocketOutlook_IsFailure")]
        public static extern uint Failed(int hResult);

        [DllImport("PocketOutlook.dll", EntryPoint = "PocketOutlook_ReleaseCOMPtr")]
        public static extern uint ReleaseCOMPtr(IntPtr p);

        [DllImport("PocketOutlook.dll", EntryPoint = "BSTR_SysFreeString")]
        public static extern void SysFreeString(IntPtr p);

        public static void CheckHRESULT(int hResult)
        {
            // A nonzero result from Failed means failure. The exception carries no message or
            // HRESULT value.
            if (Failed(hResult) != 0)
            {
                throw new Exception();
            }
        }
    }
}
