/*
 * Plain holders for a block of bytes to be written to flash at a start address. The two classes
 * differ only in address width: a 16-bit address in LSDFlashSegment and a 32-bit one in
 * LSDFlashSegmentW. Neither class checks that the block fits the address range.
 */
using System;
using System.Collections.Generic;

namespace Bots.TestBench.Util.LSDFlash
{
    /// <summary>
    /// LSD中写入Flash的内容
    /// </summary>
    public class LSDFlashSegment
    {
        /// <summary>
        /// 写入的起始地址
        /// </summary>
        public UInt16 Address
        {
            get { return address; }
            set { address = value; }
        }
        /// <summary>
        /// 写入的内容 
        /// </summary>
        public List<Byte> Block
        {
            get { return block; }
            set { block = value; }
        }
        private UInt16 address = 0;

        /// <summary>
        /// Starts as an empty list, so Block is non-null unless a caller assigns null.
        /// </summary>
        private List<Byte> block = new List<byte>();

    }


    /// <summary>
    /// LSD中写入Flash的内容
    /// </summary>
    public class LSDFlashSegmentW
    {
        /// <summary>
        /// 写入的起始地址
        /// </summary>
        public UInt32 Address
        {
            get { return address; }
            set { address = value; }
        }
        /// <summary>
        /// 写入的内容 
        /// </summary>
        public List<Byte> Block
        {
            get { return block; }
            set { block = value; }
        }
        private UInt32 address = 0;

        private List<Byte> block = new List<byte>();

    }
}
