/*
 * Declares an internal class whose only member is an empty constructor.
 */
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using Bririvel;
using Bririvel.Core;
using Bririvel._2D;


namespace Bririvel._3D
{
	internal class MyTextureLoader
	{
		public MyTextureLoader()
		{
		}
	}
}
