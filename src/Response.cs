/*
 * Pairs a result of type T with an AppCodes status, so callers can check Code before using Data.
 */
namespace Cactus
{
    public class Response<T>
    {
        #region Properties
        //-------------------------------------------------------------
        public T Data { get; set; }
        public AppCodes Code { get; set; }
        //-------------------------------------------------------------
        #endregion
    }
}
