/*
 * Declares the COM interop types that drive Windows Internet Connection Sharing. These are the
 * sharing manager, the per-connection sharing configuration, the connection collection, the
 * connection properties and the public/private sharing type.
 */
namespace NETCONLib
{
	using System;
	using System.Collections;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;

	/// <summary>
	/// TypeIdentifier makes these types equivalent by scope and name, so they can match identically
	/// identified types embedded elsewhere. The values 0 and 1 pass straight to EnableSharing.
	/// </summary>
	[TypeIdentifier("43e734ca-043d-4a70-9a2c-a8f254063d91", "NETCONLib.tagSHARINGCONNECTIONTYPE")]
	public enum tagSHARINGCONNECTIONTYPE
	{
		ICSSHARINGTYPE_PUBLIC = 0,
		ICSSHARINGTYPE_PRIVATE = 1,
	}

	[ComImport, TypeIdentifier, Guid("33C4643C-7811-46FA-A89A-768597BD7223")]
	public interface INetSharingEveryConnectionCollection : IEnumerable
	{
		/// <summary>
		/// DispId -4 is the standard new-enumerator id. The custom marshaler turns the returned
		/// IEnumVARIANT into an IEnumerator, which is what lets foreach walk the connections.
		/// </summary>
		[DispId(-4)]
		[SuppressMessage("Microsoft.Interoperability", "CA1409:ComVisibleTypesShouldBeCreatable", Justification = "Classes implement the interface.")]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();
	}

	/// <summary>
	/// The calls go through the vtable, so the members are declared in the COM interface's order up
	/// to the last one used.
	/// </summary>
	[ComImport, TypeIdentifier, Guid("C08956B6-1CD3-11D1-B1C5-00805FC1270E")]
	public interface INetSharingConfiguration
	{
		[DispId(1)]
		bool SharingEnabled { [DispId(1)] get; }
		[DispId(2)]
		tagSHARINGCONNECTIONTYPE SharingConnectionType { [DispId(2)] get; }
		[DispId(3)]
		void DisableSharing();
		[DispId(4)]
		void EnableSharing([In] tagSHARINGCONNECTIONTYPE Type);
	}

	[ComImport, TypeIdentifier, Guid("F4277C95-CE5B-463D-8167-5662D9BCAA72")]
	public interface INetConnectionProps
	{
		[DispId(1)]
		string Guid { [DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		[DispId(2)]
		string Name { [DispId(2)] [return: MarshalAs(UnmanagedType.BStr)] get; }
	}

	/// <summary>
	/// Has no members because connections are only handed back to the manager and never called
	/// directly.
	/// </summary>
	[ComImport, Guid("C08956A1-1CD3-11D1-B1C5-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface INetConnection
	{
	}

	/// <summary>
	/// NetConnectionProps is a COM indexed property, which C# reaches through its accessor
	/// get_NetConnectionProps.
	/// </summary>
	[ComImport, Guid("C08956B7-1CD3-11D1-B1C5-00805FC1270E")]
	public interface INetSharingManager
	{
		[DispId(1)]
		bool SharingInstalled { [DispId(1)] get; }
		[DispId(2)]
		[return: MarshalAs(UnmanagedType.Interface)]
		object get_EnumPublicConnections([In] int Flags);
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.Interface)]
		object get_EnumPrivateConnections([In] int Flags);
		/// <summary>
		/// The C# indexer stands for the COM property that returns a connection's sharing
		/// configuration, read as manager[conn].
		/// </summary>
		[DispId(6)]
		INetSharingConfiguration this[[In, MarshalAs(UnmanagedType.Interface)] INetConnection pNetConnection] { [DispId(6)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		[DispId(7)]
		INetSharingEveryConnectionCollection EnumEveryConnection { [DispId(7)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		[DispId(8)]
		[return: MarshalAs(UnmanagedType.Interface)]
		INetConnectionProps get_NetConnectionProps([In, MarshalAs(UnmanagedType.Interface)] INetConnection pNetConnection);
	}

	/// <summary>
	/// Shares the GUID of INetSharingManager, so casting the created COM object to it queries for
	/// that same interface.
	/// </summary>
	[ComImport, Guid("C08956B7-1CD3-11D1-B1C5-00805FC1270E")]
	public interface NetSharingManager : INetSharingManager
	{
	}
}
