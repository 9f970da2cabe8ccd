/*
 * Base card entry with a one-byte kind and a string tag that the other card entries extend.
 */
namespace App.DeviceSetup
{
	internal class CardItem
	{
		private byte kind;

		private string tag;

		public byte Kind
		{
			get
			{
				return kind;
			}
			set
			{
				kind = value;
			}
		}

		public string Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}
	}
}
