/*
 * Echoes text back asynchronously. SendToBot hands the same text to the callback registered
 * through AttachOnReceiveMessage after a two-second delay, on a continuation thread.
 */
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;

namespace CALRENIA.Services
{
    class RepeatBotService : BaseService
    {
        private Action<string> onReceiveMessage;

        internal void AttachOnReceiveMessage(Action<string> onMessageReceived)
        {
            onReceiveMessage = onMessageReceived;
        }

        internal void SendToBot(string text)
        {

            Task.Delay(2000).ContinueWith(t =>
            { 
             onReceiveMessage?.Invoke(text);
           });



        }


    }
}
