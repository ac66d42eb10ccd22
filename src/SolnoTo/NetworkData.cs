/*
 * Frames request payloads and unpacks responses. ConvertToBinaryData serializes an object to UTF-8
 * JSON with LitJson, prepends an 11-byte header of big-endian fields built by CreateDataHeader,
 * and can encrypt the whole buffer with the request key. On the response side,
 * DecodeResponseHeader and RemoveDataHeader each decrypt the raw bytes with the response key
 * themselves, so both expect the still-encrypted response. The first reads chained headers through
 * ReadHeader, and the second drops everything before a given start offset.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;

namespace SolnoTo
{
    /// <summary>
    /// Byte widths of the header fields. They add up to 10, so the 11th byte of a header from
    /// CreateDataHeader stays zero, and ReadHeader stops on that zero byte.
    /// </summary>
    public class HeaderDataSize
    {
        public static readonly int DataType = 1;
        public static readonly int IsCompression = 1;
        public static readonly int DataStartPos = 4;
        public static readonly int DataLength = 4;
        public static readonly int Total = 11;
    }

    /// <summary>
    /// Dictionary keys under which ReadHeader stores each decoded field.
    /// </summary>
    public class HeaderDataKey
    {
        public static readonly string DataType = "type";
        public static readonly string IsCompression = "compress";
        public static readonly string DataStartPos = "start";
        public static readonly string DataLength = "length";
    }

    public class NetworkData
    {
        /// <summary>
        /// Clears the field, then writes _addNum big-endian into 1, 2 or 4 bytes: 300 in 2 bytes
        /// becomes 0x01, 0x2C. Any other width leaves the field all zero.
        /// </summary>
        static void OverwriteIntToBinary(ref byte[] _header, int _addNum, int _writeAddress, int _dataLength)
        {
            byte zero = 0;
            for (int i = _writeAddress; i < _writeAddress + _dataLength; i++)
            {
                _header[i] = zero;
            }

            if(_dataLength == 1)
            {
                _header[_writeAddress] = (byte)((_addNum & 0xff) >> 0);
            }else if(_dataLength == 2)
            {
                _header[_writeAddress] = (byte)((_addNum & 0xff00) >> 8);
                _header[_writeAddress + 1] = (byte)((_addNum & 0xff) >> 0);
            }else if(_dataLength == 4)
            {
                _header[_writeAddress] = (byte)((_addNum & 0xff000000) >> 24);
                _header[_writeAddress + 1] = (byte)((_addNum & 0xff0000) >> 16);
                _header[_writeAddress + 2] = (byte)((_addNum & 0xff00) >> 8);
                _header[_writeAddress + 3] = (byte)((_addNum & 0xff) >> 0);
            }
        }

        /// <summary>
        /// Returns NodeRoot whatever the code; IsCompressionData below likewise returns 0 for every
        /// code.
        /// </summary>
        static ResponseDataType GetDataType(ConnectionCode _code)
        {

            return ResponseDataType.NodeRoot;
        }

        static int IsCompressionData(ConnectionCode _code)
        {
            return 0;
        }

        static byte[] CreateDataHeader(int _dataType, int _isCompression, int _jsonLength)
        {
            byte zero = 0;
            byte[] bytes = new byte[HeaderDataSize.Total];
            for(int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = zero;
            }

            // Writes 1 into byte 0, the marker ReadHeader requires, 0 into byte 1, the start
            // offset 11 into bytes 2-5 and the JSON length into bytes 6-9; a 300-byte JSON gives
            // 00 00 01 2C there.
            int writeAddress = 0;
            OverwriteIntToBinary(ref bytes, 1, writeAddress, HeaderDataSize.DataType);

            //書き込み終わり次の場所指定
            writeAddress += HeaderDataSize.DataType;
            OverwriteIntToBinary(ref bytes, 0, writeAddress, HeaderDataSize.IsCompression);

            writeAddress += HeaderDataSize.IsCompression;
            OverwriteIntToBinary(ref bytes, HeaderDataSize.Total, writeAddress, HeaderDataSize.DataStartPos);

            writeAddress += HeaderDataSize.DataStartPos;
            OverwriteIntToBinary(ref bytes, _jsonLength, writeAddress, HeaderDataSize.DataLength);

            writeAddress += HeaderDataSize.DataLength;

            return bytes;
        }

        public static byte[] ConvertToBinaryData(object _postDataFormat, ConnectionCode _code,bool useMcrypt = false)
        {
            string jsonPostData = JsonMapper.ToJson(_postDataFormat);
            byte[] jsonBytes = Encoding.UTF8.GetBytes(jsonPostData);

            byte[] header = CreateDataHeader((int)GetDataType(_code), IsCompressionData(_code), jsonBytes.Length);

            // The buffer is header followed by JSON, so the stored start offset 11 is exactly
            // where the JSON begins.
            byte[] postData = new byte[header.Length + jsonBytes.Length];
            header.CopyTo(postData, 0);
            jsonBytes.CopyTo(postData, header.Length);

            if (useMcrypt)
            {
                // Encryption covers header and JSON together with the request key, so the receiver
                // must decrypt before reading the header.
                byte[] encoded = new Mcrypt().encode(postData, Mcrypt.ReqestCryptKey);

                return encoded;
            }
            else
            {
                return postData;
            }
        }

        /// <summary>
        /// headerLength receives the offset just past the last header read, or 0 when the first
        /// byte is not 1.
        /// </summary>
        public static List<Dictionary<string, int>> DecodeResponseHeader(byte[] _responseBytes, ref int headerLength)
        {
            byte[] decodedBytes = new Mcrypt().decode(_responseBytes, Mcrypt.ResponseCryptKey);
            List<Dictionary<string, int>> paramArray = new List<Dictionary<string, int>>();

            headerLength = ReadHeader(ref paramArray, decodedBytes, 0);

            return paramArray;
        }

        /// <summary>
        /// Reads one header per call and recurses until a header's first byte is not 1. With two
        /// headers of 10 bytes each and a zero byte after them, the return value is 20.
        /// </summary>
        static int ReadHeader(ref List<Dictionary<string, int>> _paramArray, byte[] _decodedBytes, int _address)
        {
            Dictionary<string, int> dic = new Dictionary<string, int>();
            int readAddress = _address;

            //Header情報がない場合はここで終了 送られてきたデータがMcript暗号化されてない可能性もあるので、Headerの１バイト目で1だった場合のみキチンと暗号化されていて
            //Dataヘッダーを持っているという風に判断
            if (ConvertBinaryToInt(_decodedBytes, _address, 1) != 1)
            {
                return readAddress;
            }

            // Fields are read in the same order and widths CreateDataHeader writes them, so each
            // header advances readAddress by 10.
            dic.Add(HeaderDataKey.DataType, ConvertBinaryToInt(_decodedBytes, readAddress, HeaderDataSize.DataType));
            readAddress += HeaderDataSize.DataType;
            dic.Add(HeaderDataKey.IsCompression, ConvertBinaryToInt(_decodedBytes, readAddress, HeaderDataSize.IsCompression));
            readAddress += HeaderDataSize.IsCompression;
            dic.Add(HeaderDataKey.DataStartPos, ConvertBinaryToInt(_decodedBytes, readAddress, HeaderDataSize.DataStartPos));
            readAddress += HeaderDataSize.DataStartPos;
            dic.Add(HeaderDataKey.DataLength, ConvertBinaryToInt(_decodedBytes, readAddress, HeaderDataSize.DataLength));
            readAddress += HeaderDataSize.DataLength;

            _paramArray.Add(dic);

            return ReadHeader(ref _paramArray, _decodedBytes, readAddress);
        }

        /// <summary>
        /// Big-endian inverse of OverwriteIntToBinary for widths 1, 2 and 4; any other width
        /// returns 0. A 4-byte value whose top byte is 0x80 or more comes back negative.
        /// </summary>
        static int ConvertBinaryToInt(byte[] _decodedBytes, int address, int size)
        {
            int num = 0;

            if (size == 1)
            {
                num = _decodedBytes[address] << 0;
            }else if(size == 2)
            {
                num = (_decodedBytes[address] << 8) | (_decodedBytes[address + 1] << 0);
            }
            else if(size == 4)
            {
                num = (((_decodedBytes[address] << 24) | (_decodedBytes[address + 1] << 16)) | (_decodedBytes[address + 2] << 8)) | (_decodedBytes[address + 3] << 0);
            }

            return num;
        }
        
        /// <summary>
        /// Despite the parameter name, _decodedBytes is decrypted again here, then every byte from
        /// _startPos to the end is copied out, ignoring the length field: 311 decrypted bytes with
        /// start 11 yield 300.
        /// </summary>
        public static byte[] RemoveDataHeader(byte[] _decodedBytes, int _startPos)
        {
            byte[] decodedBytes = new Mcrypt().decode(_decodedBytes, Mcrypt.ResponseCryptKey);

            int resultJsonLength = decodedBytes.Length - _startPos;
            byte[] resultBytes = new byte[resultJsonLength];

            System.Buffer.BlockCopy(decodedBytes, _startPos, resultBytes, 0, resultJsonLength);

            return resultBytes;
        }
    }
}
