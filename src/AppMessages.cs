/*
 * Turns failure codes into user-facing error text and shows that text in a modal error box. The
 * static constructor fills a dictionary once. GetMessage appends the numeric code to the stored
 * text, and ShowError passes that string to a message box unless the code is Ok. Several codes
 * share one text, so the appended number is what tells them apart.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Cactus
{
    /// <summary>
    /// Maps each failure code to the text shown to the user. Only codes added in the static
    /// constructor have text, and Ok has none.
    /// </summary>
    public static class AppMessages
    {
        #region Fields
        //-------------------------------------------------------------
        static readonly Dictionary<AppCodes, string> messageDict;
        //-------------------------------------------------------------
        #endregion

        #region Methods
        //-------------------------------------------------------------
        static AppMessages()
        {
            // Dictionary.Add throws on a repeated key, so adding the same code twice would make
            // the static constructor fail and leave the whole class unusable.
            messageDict = new Dictionary<AppCodes, string>();

            messageDict.Add(AppCodes.InitResponseAbsentParams, "Ошибка инициализации. Попробуйте перезапустить приложение");
            messageDict.Add(AppCodes.InitResponseError, "Ошибка инициализации. Попробуйте перезапустить приложение");
            messageDict.Add(AppCodes.InitResponseServerError, "Ошибка инициализации. Попробуйте перезапустить приложение");
            messageDict.Add(AppCodes.InitResponseErrorId, "Ошибка инициализации. Попробуйте удалить и установить приложение заново");

            messageDict.Add(AppCodes.PollResponseServerError, "Ошибка опроса");

            messageDict.Add(AppCodes.SettingsReadError, "Ошибка чтения. Попробуйте перезапустить приложение");
            messageDict.Add(AppCodes.SettingsWriteError, "Ошибка записи. Попробуйте перезапустить приложение");
            messageDict.Add(AppCodes.SettingsParseError, "Ошибка инициализации. Попробуйте удалить и установить приложение заново");
            messageDict.Add(AppCodes.SettingsSerializeError, "Ошибка инициализации. Попробуйте удалить и установить приложение заново");
        }
        //-------------------------------------------------------------
        public static string GetMessage(AppCodes code)
        {
            // The indexer throws KeyNotFoundException for a code with no entry. The result is the
            // stored text, a period, the code label and the enum's integer value; text X with
            // value 7 gives "X. Код ответа: 7.".
            return String.Format("{0}. Код ответа: {1}.", AppMessages.messageDict[code], (int)code);
        }
        //-------------------------------------------------------------
        public static DialogResult ShowError(AppCodes code)
        {
            // Ok has no message entry, so it is handled here: no box is shown and OK is
            // returned.
            if (code == AppCodes.Ok)
            {
                return DialogResult.OK;
            }

            return MessageBox.Show(AppMessages.GetMessage(code), "Cactus", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        //-------------------------------------------------------------
        #endregion
    }
}
