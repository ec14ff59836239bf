/*
 * Result codes for client start-up, server polling and settings handling; Ok means success.
 */
namespace Cactus
{
    public enum AppCodes
    {
        Ok, InitResponseError, InitResponseServerError, InitResponseAbsentParams,
        InitResponseErrorId, PollResponseServerError, SettingsReadError,
        SettingsWriteError, SettingsParseError, SettingsSerializeError
    }
}
