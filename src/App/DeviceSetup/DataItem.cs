/*
 * Card entry that adds a text string and a raw byte payload to the base kind and tag.
 */
namespace App.DeviceSetup
{
	internal sealed class DataItem : CardItem
	{
		private string text;

		private byte[] payload;

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		public byte[] Payload
		{
			get
			{
				return payload;
			}
			set
			{
				payload = value;
			}
		}
	}
}
