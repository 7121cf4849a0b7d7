namespace Meltatra.PLC.LS.Core
{
    /// <summary>
    /// Values are stored as ushort, so each member fits two bytes.
    /// </summary>
    public enum DataType:ushort
    {
        BIT,        // 1 bit마다 1bit로 읽음
        BYTE,       // 8bits.이 요청으로 응답 1byte로 읽음
        WORD,       // 16bits. 이 요청으로 응답 2bytes로 읽음
        DWORD,      // 32bits. 이 요청으로 응답 4byte로 읽음
        LWORD,      // 64bits. 이 요청으로 응답 8byte로 읽음.
        /// <summary>
        /// BLOCK is set to 20, so it does not follow LWORD's value 4.
        /// </summary>
        BLOCK = 20// CNET에서만 허용되는 데이터 형식.
    }
}
