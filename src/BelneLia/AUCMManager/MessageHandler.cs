using System;

namespace BelneLia.AUCMManager
{
    /// <summary>
    /// Delegate for the message event of the forecast functions.
    /// </summary>
    /// <param name="sender">Object that raised the message.</param>
    /// <param name="e">Message and severity.</param>
    public delegate void MessageHandler(object sender, MessageEventArgs e);
}
