/*
 * Holds one ImageData reference; writes take a lock, while reads return the field without locking.
 */
namespace App.DeviceSetup
{
	internal sealed class SynchronizedSlot
	{
		private ImageData content;

		private object sync = new object();

		public ImageData Content
		{
			get
			{
				return content;
			}
			set
			{
				lock (sync)
				{
					content = value;
				}
			}
		}

		public SynchronizedSlot()
		{
			content = null;
		}
	}
}
