namespace App.DeviceSetup
{
	internal sealed class ReaderOptions
	{
		private int timeout;

		private int retries;

		private int threshold;

		private int mode;

		public int Timeout
		{
			get
			{
				return this.timeout;
			}
			set
			{
				this.timeout = value;
			}
		}

		public int Retries
		{
			get
			{
				return this.retries;
			}
			set
			{
				this.retries = value;
			}
		}

		public int Threshold
		{
			get
			{
				return this.threshold;
			}
			set
			{
				this.threshold = value;
			}
		}

		public int Mode
		{
			get
			{
				return this.mode;
			}
			set
			{
				this.mode = value;
			}
		}

		public ReaderOptions()
		{
			this.Timeout = (this.Retries = (this.Threshold = (this.Mode = 0)));
		}

		public ReaderOptions(ReaderOptions other)
		{
			this.Timeout = other.Timeout;
			this.Retries = other.Retries;
			this.Threshold = other.Threshold;
			this.Mode = other.Mode;
		}
	}
}
