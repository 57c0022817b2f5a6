// Stand-in for OpenNETCF.Win32's registry classes, a third-party wrapper around the Windows CE
// registry that cannot be had here. It hands everything on to Microsoft.Win32.Registry, which Mono
// keeps in files. Only the members the program calls are given.

namespace OpenNETCF.Win32
{
	#region Registry

	/// <summary>
	/// The registry's root keys.
	/// </summary>
	public static class Registry
	{
		#region Root keys

		/// <summary>
		/// HKEY_LOCAL_MACHINE.
		/// </summary>
		public static readonly RegistryKey LocalMachine = new RegistryKey(Microsoft.Win32.Registry.LocalMachine);

		#endregion
	}

	#endregion

	#region RegistryKey

	/// <summary>
	/// One registry key, opened for writing.
	/// </summary>
	public sealed class RegistryKey
	{
		#region Data members

		/// <summary>
		/// The key that does the work.
		/// </summary>
		private Microsoft.Win32.RegistryKey mKey;

		#endregion

		#region Constructors

		/// <summary>
		/// Wraps a key of Microsoft.Win32.
		/// </summary>
		internal RegistryKey(Microsoft.Win32.RegistryKey key)
		{
			mKey = key;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Opens the named subkey for writing, creating it (and any missing keys above it) when absent.
		/// </summary>
		public RegistryKey CreateSubKey(string subkey)
		{
			return new RegistryKey(mKey.CreateSubKey(subkey));
		}

		/// <summary>
		/// Stores a value under the given name, replacing any value already there.
		/// </summary>
		public void SetValue(string name, object value)
		{
			mKey.SetValue(name, value);
		}

		/// <summary>
		/// Removes the named value; an absent value throws ArgumentException.
		/// </summary>
		public void DeleteValue(string name)
		{
			mKey.DeleteValue(name);
		}

		#endregion
	}

	#endregion
}
