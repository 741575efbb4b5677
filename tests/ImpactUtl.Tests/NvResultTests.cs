using System.IO;
using System.Text;
using NvDrive;
using Xunit;

namespace ImpactUtl.Tests
{
	public class NvResultTests
	{
		/// <summary>
		/// ブロック：ID・バージョン・ブロックサイズ・中身（short, int, float, 文字列は \0 終わり）
		/// </summary>
		private static byte[] Block(string id, short version, params object[] fields)
		{
			MemoryStream body = new MemoryStream();
			BinaryWriter b = new BinaryWriter(body);
			foreach (object f in fields)
			{
				if (f is short) b.Write((short)f);
				else if (f is int) b.Write((int)f);
				else if (f is float) b.Write((float)f);
				else b.Write(Encoding.ASCII.GetBytes(f + "\0"));
			}
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(Encoding.ASCII.GetBytes(id));
			w.Write(version);
			w.Write((int)body.Length);
			w.Write(body.ToArray());
			return ms.ToArray();
		}

		private static byte[] Head(short type, int size, short dimension, short complex)
		{
			return Block("HEAD", 4, type, size, dimension, complex, (short)1, "Acceleration", "m/s2", "m/s2", "H1");
		}

		private static byte[] Join(params byte[][] blocks)
		{
			MemoryStream ms = new MemoryStream();
			foreach (byte[] b in blocks) ms.Write(b, 0, b.Length);
			return ms.ToArray();
		}

		private static readonly byte[] Xreg = Block("XREG", 4, 0f, 100f, (short)0, "Frequency", "Hz", "Hz");
		private static readonly byte[] Xref = Block("XREF", 0, (short)1, "Time", "Time", "s", "s", 0.5f, 1.5f);
		private static readonly byte[] Rvec = Block("RVEC", 2, 1f, 2f, 1f, 2f);
		private static readonly byte[] Cvec = Block("CVEC", 2, 1f, 3f, 2f, 4f, 1f, 2f, 3f, 4f);
		private static readonly byte[] Dwtf = Block("DWTF", 1, 7, 8f);

		[Fact]
		public void Scalar()
		{
			NvResult r = new NvResult(Join(Head(1, 1, 1, 0), Block("SCAL", 1, 0f, 10f, 4.5f)));
			Assert.Equal(4.5f, r.SCAL.Value);
			Assert.Equal("H1", r.HEAD.Name);
		}

		[Fact]
		public void XyRealAndComplex()
		{
			NvResult real = new NvResult(Join(Head(2, 2, 2, 0), Xreg, Rvec));
			Assert.Equal(100f, real.XREG.Stop);
			Assert.Equal(new[] { 1f, 2f }, real.RVEC.Data);

			NvResult complex = new NvResult(Join(Head(2, 2, 2, 1), Xreg, Cvec));
			Assert.Equal(new[] { 1f, 2f, 3f, 4f }, complex.CVEC.Data);
			Assert.Null(complex.RVEC);
		}

		[Fact]
		public void XyWithReference()
		{
			NvResult r = new NvResult(Join(Head(3, 2, 2, 0), Xref, Rvec));
			Assert.Equal(1.5f, r.XREF.Data[0, 1]);
			Assert.Equal(new[] { 1f, 2f }, r.RVEC.Data);
		}

		[Fact]
		public void CrossFunctionStepsOverItsWaveBlock()
		{
			NvResult r = new NvResult(Join(Head(8, 2, 2, 1), Dwtf, Xref, Cvec));
			Assert.Equal(8, r.DWTF.BlockSize);
			Assert.Equal("Time", r.XREF.VecName[0]);
			Assert.Equal(new[] { 1f, 2f, 3f, 4f }, r.CVEC.Data);
		}

		[Fact]
		public void WaterfallStepsOverItsWaveBlock()
		{
			NvResult real = new NvResult(Join(Head(8, 2, 3, 0), Dwtf, Xref, Xreg, Block("RWTF", 1, 1f)));
			Assert.Equal(0.5f, real.XREF.Data[0, 0]);
			Assert.Equal(100f, real.XREG.Stop);
			Assert.Equal(4, real.RWTF.BlockSize);

			NvResult complex = new NvResult(Join(Head(8, 2, 3, 1), Dwtf, Xref, Xreg, Block("CWTF", 1, 1f, 2f)));
			Assert.Equal(8, complex.CWTF.BlockSize);
			Assert.Null(complex.RWTF);
		}
	}
}
