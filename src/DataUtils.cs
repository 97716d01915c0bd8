/*
 * Provides number-to-text formatting into reusable buffers, random strings, SHA-512 hashing to
 * Base64, a brute-force hash puzzle solver and repeating-key XOR. floatToString, intToString and
 * the string overload of randomString all fill the shared static buff and then copy a new string
 * out of it, so the buffer is reused from call to call. The digit writers emit the
 * least-significant digit first and then reverse only the span they wrote. solveSHA512Puzzle
 * appends each candidate counter with intToStringByteArr, and AsyncPuzzleSolver stores the answer
 * it returns in iters.
 */
using UnityEngine;
using System.Text;

public static class DataUtils{

	private const byte zero = 48;
	private const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
	public static char[] buff = new char[20];

	static System.Security.Cryptography.SHA512Managed sha512 = new System.Security.Cryptography.SHA512Managed();
	static System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider();

	/**
	 * Param count: bytecount to be pressed out
	 */
	public static void cutDataFromArrayStart(ref byte[] arr,int count, int dataLeft){

		// Moves dataLeft bytes starting at index count to the front and zeroes each source slot as
		// it goes: arr {a,b,c,d,e} with count 2 and dataLeft 3 becomes {c,d,e,0,0}.
		for (int i=0;i<dataLeft;++i){
			arr[i] = arr[count+i];
			arr[count+i] = 0;
		}

	}
	/*
	 * Reverses array within specified bounds
	 */
	public static void reverse<T>(ref T[] arr,int offset,int len) {
		if(len <= 1){return;}
		int min = offset;
		int max = offset+len-1;
		T tmp = arr[offset];
		// Swaps the two ends and steps inward until the indices meet: offset 1 and len 3 on
		// {x,3,2,1} gives {x,1,2,3}.
		while(min<max){
			tmp = arr[min];
			arr[min++] = arr[max];
			arr[max--] = tmp;
		}
	}

	static long IntPow(long a,long b) {
		long result = a;
		for(long i=1;i<b;++i){
			result*=a;
		}
		return result;
	}

	public static string floatToString(float num,byte decimals){
		int start = 0;
		int p = 0;

		if(num <0){
			buff[p++] = '-';
			start = 1;
			num*=-1;
		}

		// Trace for -3.25 with decimals 2: the sign goes in buff[0] and start becomes 1, so the
		// reverse leaves the sign in place; whole is 3, and the fraction 0.25 scales to 25, giving
		// "-3.25".
		int whole = (int)num;
		float fraction = num - whole;
		for(int i = 0; i < decimals; ++i){
			fraction*=10;
		}

		//Whole


		if(whole == 0){
			buff[p++] = (char)(zero+0);
		}

		for(;whole>  0;whole/=10){
			buff[p++] = (char)(zero + whole%10);
		}

		reverse(ref buff,start,p-start);

		int decimal_num_len = 0;

		if(decimals > 0){
			buff[p++] = '.';
			start = p;

			// The int cast truncates, so digits beyond decimals are dropped, not rounded.
			int decimalValue = (int)(fraction);

			while(decimalValue >0){
				buff[p++] = (char)(zero + decimalValue%10);
				decimalValue /= 10;
				decimal_num_len++;
			}
			// Digits come out least-significant first, so zeros added here become leading zeros
			// after the reverse: 0.0625 with decimals 2 scales to 6, writes '6' then '0', and
			// reverses to "0.06".
			while(decimal_num_len <decimals){
				buff[p++] = (char)(zero+0);		//Add padding zeros
				decimal_num_len++;
			}

			reverse(ref buff,start,decimal_num_len);
		}

		return new string(buff,0,p);
	}
	public static string intToString(int num){
		int p = 0;
		int start = 0;

		if(num == 0){
			buff[p++] = (char)(zero+0);
		}

		for(;num>  0;num/=10){
			buff[p++] = (char)(zero + num%10);
		}

		reverse(ref buff,start,p);

		return new string(buff,0,p);
	}

	/// <summary>
	/// Returns how many bytes it wrote, so callers know where the digits end: 407 writes
	/// '4','0','7' at offset and returns 3.
	/// </summary>
	public static int intToStringByteArr(int num,byte [] arr,int offset){
		int p = 0;

		if(num == 0){
			arr[offset+p++] = zero+0;
		}

		for(;num>  0;num/=10){
			arr[offset+p++] = (byte)(zero + num%10);
		}

		reverse(ref arr,offset,p);

		return p;
	}
	public static int intToStringCharArr(int num,char [] arr,int offset){
		int p = 0;

		if(num == 0){
			arr[offset+p++] = (char)(zero+0);
		}

		for(;num>  0;num/=10){
			arr[offset+p++] = (char)(zero + num%10);
		}


		reverse(ref arr,offset,p);

		return p;
	}

	public static string randomString(int len) {
		if(len > buff.Length){
			buff = new char[len];
		}
		for (int i = 0; i < len; ++i) {
			buff[i] = chars[UnityEngine.Random.Range(0,chars.Length)];
		}
		return new string(buff,0,len);
	}
	public static void randomString(ref char[] arr,int len) {
		for (int i = 0; i < len; ++i) {
			arr[i] = chars[UnityEngine.Random.Range(0,chars.Length)];
		}
	}

	/*
	 * Computes sha512 hash using pass+salt as a hashable base
	 * 		This protects really bad/small passwords from rainbow tables
	 * 
	 * Returns the hash as base64 encoded
	 * 
	 * Out param salt returns the given salt.
	 */
	public static string base64HashedSalted(string pass,out string salt){
		char[] arr = new char[8];
		byte[] rnd = new byte[8];
		rng.GetBytes(rnd);
		for (int i = 0; i < 8; ++i) {
			// Each random byte picks one of the 62 characters by remainder. The same salt must be
			// appended to the password again to reproduce the hash.
			arr[i] = chars[rnd[i] % chars.Length];
		}
		salt = new string(arr,0,8);

		byte[] plain = System.Text.Encoding.UTF8.GetBytes(pass+salt);
		byte[] hashed = sha512.ComputeHash(plain);
		string base64 = System.Convert.ToBase64String(hashed);

		return base64;
	}

	/*
	 * Computes sha512  of pass without using salt
	 */
	public static string base64Hashed(string pass){
		byte[] plain = System.Text.Encoding.UTF8.GetBytes(pass);
		byte[] hashed = sha512.ComputeHash(plain);
		string base64 = System.Convert.ToBase64String(hashed);

		return base64;
	}
	public static string base64Hashed(byte[] data){
		byte[] hashed = sha512.ComputeHash(data);
		string base64 = System.Convert.ToBase64String(hashed);

		return base64;
	}

	public static int solveSHA512Puzzle(string challengeB64,string constString,string baseString,int max){
		byte [] cb = System.Convert.FromBase64String(challengeB64);
		// A new hasher is made for each call, so this method does not touch the shared static
		// sha512 instance.
		System.Security.Cryptography.SHA512Managed sha = new System.Security.Cryptography.SHA512Managed();

		string baseS = constString+baseString;
		byte [] ascii = System.Text.Encoding.ASCII.GetBytes(baseS);
		byte[] concat = new byte[baseS.Length+20];
		for(int i=0;i<baseS.Length;++i){
			concat[i] = ascii[i];
		}

		for(int i=0;i < max;++i){

			// Each candidate is the prefix followed by the decimal counter i+1, so with prefix
			// "abcd" the first hash covers "abcd1". A match returns that counter, and 0 means that
			// no counter up to max matched.
			int moveP = intToStringByteArr(i+1,concat,baseS.Length);
			sha.TransformFinalBlock(concat,0,baseS.Length+moveP);

			byte[] hash = sha.Hash;

			if(arraysMatch(hash,cb)){
				return i+1;
			}

		}
		return 0;

	}
	public static bool arraysMatch(byte[] arr1,byte[] arr2){
		int len1 = arr1.Length;
		if(len1 != arr2.Length){return false;}

		for(int i=0;i<len1;++i){
			if(arr1[i] != arr2[i]){return false;}
		}
		return true;
	}

	public static byte[] encrypt_XOR(byte[] input,byte[] key){
		int len = input.Length;

		byte[] output = new byte[input.Length];

		int k = 0;
		int klen = key.Length;
		// The key repeats: with a 3-byte key and 5 input bytes, the key indexes used are
		// 0,1,2,0,1. Applying the same key a second time restores the input.
		for(int i = 0;i<len;++i){
			output[i] = (byte)(input[i] ^ key[k]);
			k++;
			if(k >= klen){
				k = 0;
			}
		}

		return output;
	}
	public static void encrypt_XOR_noAlloc(ref byte[] inout,byte[] key){
		int len = inout.Length;

		int k = 0;
		int klen = key.Length;
		for(int i = 0;i<len;++i){
			inout[i] = (byte)(inout[i] ^ key[k]);
			k++;
			if(k >= klen){
				k = 0;
			}
		}
	}

	public class AsyncPuzzleSolver : ThreadedJob {
		
		string constString;
		string baseString;
		string chalStringB64;
		int max;
		/// <summary>
		/// Holds the counter found by solveSHA512Puzzle once ThreadFunction has run, or 0 if
		/// nothing up to max matched.
		/// </summary>
		public int iters;
		public AsyncPuzzleSolver(string constString,string baseString,string challengeStringB64,int max){
			this.constString = constString;
			this.baseString = baseString;
			this.chalStringB64 = challengeStringB64;
			this.max = max;
		}
		
		protected override void ThreadFunction()
		{
			iters = DataUtils.solveSHA512Puzzle(chalStringB64,constString,baseString,max);
		}
	}


}
