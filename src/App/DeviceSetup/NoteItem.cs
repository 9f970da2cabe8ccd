/*
 * Card entry that adds one free-text note to kind and tag.
 */
namespace App.DeviceSetup
{
	internal sealed class NoteItem : CardItem
	{
		private string note;

		public string Note
		{
			get
			{
				return note;
			}
			set
			{
				note = value;
			}
		}
	}
}
