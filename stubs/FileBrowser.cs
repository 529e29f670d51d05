// Working replacement for the third-party IMGUI file browser that GUIController opens; the original cannot be had here.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Lists subfolders and files matching SelectionPattern (all files when null) as buttons; a folder
/// change applies after the frame, Cancel calls back with null and Select with the picked file.
/// </summary>
public class FileBrowser {
	public delegate void FinishedCallback( string path );

	private Rect m_screenRect;
	private string m_name;
	private FinishedCallback m_callback;
	private string m_currentDirectory = Directory.GetCurrentDirectory();
	private string m_selectedFile;
	private Vector2 m_scrollPosition;

	public string SelectionPattern { get; set; }
	public Texture2D DirectoryImage { get; set; }
	public Texture2D FileImage { get; set; }

	public FileBrowser( Rect screenRect, string name, FinishedCallback callback ) {
		m_screenRect = screenRect;
		m_name = name;
		m_callback = callback;
	}

	public void OnGUI() {
		string nextDirectory = m_currentDirectory;
		GUILayout.BeginArea( m_screenRect );
		GUILayout.Label( m_name );
		GUILayout.Label( m_currentDirectory );
		m_scrollPosition = GUILayout.BeginScrollView( m_scrollPosition );
		if( GUILayout.Button( ".." ) ) {
			nextDirectory = Path.GetDirectoryName( m_currentDirectory ) ?? m_currentDirectory;
		}
		string[] directories = Directory.GetDirectories( m_currentDirectory );
		Array.Sort( directories );
		foreach( string directory in directories ) {
			if( GUILayout.Button( Path.GetFileName( directory ) + "/" ) ) {
				nextDirectory = directory;
			}
		}
		string[] files = Directory.GetFiles( m_currentDirectory, SelectionPattern ?? "*" );
		Array.Sort( files );
		foreach( string file in files ) {
			if( GUILayout.Button( Path.GetFileName( file ) ) ) {
				m_selectedFile = file;
			}
		}
		GUILayout.EndScrollView();
		GUILayout.Label( m_selectedFile == null ? string.Empty : Path.GetFileName( m_selectedFile ) );
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if( GUILayout.Button( "Cancel" ) ) {
			m_callback( null );
		}
		if( GUILayout.Button( "Select" ) && m_selectedFile != null ) {
			m_callback( m_selectedFile );
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		m_currentDirectory = nextDirectory;
	}
}
