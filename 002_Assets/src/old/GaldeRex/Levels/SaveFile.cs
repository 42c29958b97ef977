namespace GaldeRex
{
namespace Levels
{
	/// <summary>
	/// A saved file: its data and the version of the game that wrote it (checked by <see cref="Save.SaveHelper"/>).
	/// </summary>
	[System.Serializable]
	public class SaveFile<T>
	{
		public string version;
		public T data;

		public SaveFile(T _data, string _version)
		{
			data = _data;
			version = _version;
		}
	}
}
}
