/*
 * Turns input text into a repeatable stream of integers. Characters below 128 become 7-bit values
 * that are read one bit at a time, most significant bit first, and reading wraps to the start when
 * the data runs out. GetNumber packs those bits into a value scaled to 0..max.
 */
using System.Collections;

namespace PGC
{
	public class NumberFeeder
	{
		byte[] _data;
		int position;
		byte bits;
		byte current;
		
		public NumberFeeder(string input)
		{
			ArrayList data = new ArrayList();
			foreach(char c in input.ToCharArray()){
				if(c < 128){
					data.Add((byte)c);
				}
			}
			_data = (byte[])data.ToArray(typeof(byte));
			current = _data[0];
		}

		public byte GetNextBit()
		{
			byte shift = (byte)(6 - bits);
			byte sample = (byte)(current >> shift);
			current -= (byte)((current >> shift) << shift);
			bits++;
			if(bits == 7){
				bits = 0;
				position++;
				current = _data[position % _data.Length];
			}
			return sample;
		}

		public int GetNumber(int max)
		{
			int mask = 1;
			int number = GetNextBit();
			// Bits are read until mask reaches max*20, and every second bit after the first is
			// inverted. For example, max 1 reads 5 bits, so mask is 31 and the 0..31 value is
			// scaled by 1/31 and rounded to 0 or 1. With max 0, one bit is read and the result is
			// 0.
			int top = max * 20;
			bool inv = false;
			while(mask < top){
				mask = (mask << 1) + 1;
				int next = GetNextBit();
				if(inv) next = (next + 1) % 2;
				number = (number << 1) + next;
				inv = !inv;
			}

			float scale = max / (float)mask;
			return (int)System.Math.Round(number * scale);
		}

		public int GetRange(int min, int max)
		{
			return min + GetNumber(max - min);
		}

		public int Remaining
		{
			get
			{
				if(position > _data.Length)
					return 0;
				return _data.Length - position;
			}
		}
	}
}
