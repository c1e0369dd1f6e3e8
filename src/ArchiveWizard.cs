using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using Sage.ApplicationServices.UI;
using Sage.Data.AOF;
using Sage.Diagnostics;
using System.Collections;
using System.Runtime.InteropServices;


namespace Sage.Windows.Forms.CRE
{
	// Summary:
	//	 Implemenation of the TSArchiveWizard object that can be used to 
	//	 display the Archive Wizard form in either a VB6 or .NET app.  This 
	//	 class is COM-visible.

	[System.Runtime.InteropServices.ComVisible (true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId ("Sage.Windows.Forms.CRE.ArchiveWizard")]
	[Guid("28A0552B-1CCD-40cb-BB0F-33E39FDD103C")]
	public class ArchiveWizard: ITSModalDialog, IArchiveWizard, IDisposable
	{
		#region Private Members
		
		private XmlDocument _document = null;
		private Icon _icon = null;
		private bool _disposed = false;
		private IConnectionInfo _currentConnectionInfo = null;

		private int _clientWidth = 0;
		private int _clientHeight = 0;

		private int _minimumWidth = 0;
		private int _minimumHeight = 0;
		private Hashtable _clientDataHashTable = null;

		#endregion
		
		#region Externs

        [DllImport("Shell32", EntryPoint = "ExtractIconEx", CharSet = CharSet.Auto)]
        internal static extern int ExtractIconEx([MarshalAs(UnmanagedType.LPTStr)] string lpszFile, int nIconIndex, IntPtr[] phIconLarge, IntPtr[] phIconSmall, int nIcons);

        [DllImport("user32.dll", EntryPoint = "DestroyIcon", CharSet = CharSet.Auto)]
        internal static extern bool DestroyIcon(IntPtr phIcon); 
        #endregion Externs

		private IntPtr _hIcon = IntPtr.Zero;
		private string _titleText = string.Empty;

        // Summary:
        //	 Create an instance of the ArchiveWizard object.
        //	 CRE.ArchiveWizard constructor
        //	 1.  Load Resource strings
        //	 2.  Set default text, you can override this later with SetText.

		public ArchiveWizard()
		{
            #region 1
			System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("Sage.Windows.Forms.CRE.StringTable",
				System.Reflection.Assembly.GetExecutingAssembly());
            #endregion

            #region 2
            // GetString returns null when the key is missing, which leaves the title null until
            // Text is set.
            _titleText = resourceManager.GetString("DEFAULT_WINDOW_TITLE");
            #endregion 2

        }

		// CRE.ArchiveWizard destructor
		~ArchiveWizard()
		{
			// False is passed so that only the native icon handle is released, because the managed
			// Icon may already have been finalized.
			Dispose(false);
		}

		// --------
		// Summary:
		//	 Implementation of the Show() method in IArchiveWizard interface.  
		//	 Simply calls ShowDialog with no parent.
		//	
		// Returns:
		//	 0 if the OK button wasn't pressed
		//	1 if the OK button was pressed
		// --------
		public int Show()
		{
			return ShowDialog(System.IntPtr.Zero);
		}

		// --------
		// Summary:
		//	 Implementation of the ShowDialog() method in IArchiveWizard interface.  
		//	 display the archive wizard form and set form properties.
		//	
		// Arguments:
		//	 parentHandle - Handle of the owner window, or zero for no owner
		//	
		// Returns:
		//	 0 if the OK button wasn't pressed
		//	1 if the OK button was pressed
		// --------
		public int ShowDialog(IntPtr parentHandle)
		{
			try
			{
				VerifyNotDisposed();
                // Without XML nothing is shown and the call reports "not OK".
                if (_document == null)
				{
					return 0;
				}

                DialogResult returnCode = DialogResult.None;
                ArchiveWizardForm wizard = new ArchiveWizardForm();
                wizard.Initialize(_document, _icon, _clientDataHashTable);
                wizard.Text = _titleText;
                //width, height set by client
                if (_clientWidth > 0 && _clientHeight > 0)
                {
                    wizard.ClientSize = new Size(_clientWidth, _clientHeight);
                }
                //minimum width, height set by client
                if (_minimumWidth > 0 && _minimumHeight > 0)
                {
                    wizard.MinimumSize = new Size(_minimumWidth, _minimumHeight);
                }

				if (_currentConnectionInfo != null)
				{
					wizard.CurrentConnection = _currentConnectionInfo;
				}
				if (parentHandle == System.IntPtr.Zero)
				{
					returnCode = wizard.ShowDialog();
				}
				else
				{
					// Control.FromHandle returns null when the handle belongs to no Windows Forms
					// control, such as a window from a native host. The dialog then opens as if no
					// owner had been given.
					Control parent = Control.FromHandle(parentHandle);
					returnCode = wizard.ShowDialog(parent);
				}
				wizard.Dispose();
				int result = 0;
				// COM callers get an int. Cancel, or any result other than OK, maps to 0.
				if (returnCode == DialogResult.OK)
					result = 1;
				return result;

			}
			catch (Exception e)
			{
				ErrorTrace.WriteLine(this, e.Message);
				// A bare throw keeps the original stack trace for the caller.
				throw;
			}
		}

		// --------
		// Summary:
		//	 Implementation of ITSModalDialog.Text property
		//	 Sets the form caption.
		// --------
		public string Text
		{
			get {return _titleText;}
			set {_titleText = value;}
		}

		// --------
		// Summary:
		//	 Set the XML description of archive wizard display 
		//	 information.
		//	
		// Arguments:
		//	 value - XML description of archive wizard display 
		//	information
		// --------
		public string XML
		{
			set
			{
				try
				{
					_document = null;
					_document = new System.Xml.XmlDocument();
					_document.LoadXml(value);
				}
				catch (Exception e)
				{
					ErrorTrace.WriteLine(this,e.Message);
					throw;
				}
			}
		}

		// --------
		// Summary:
		//	 Set the icon to be displayed in top left hand corner of form.
		//	
		// Arguments: module - path of the module containing 
		//	the embedded icon resource.
		//	
		//	resourceID - Resource ID in the module of the icon 
		//	description.
		// --------
		public void SetIcon(string module, int resourceID)
		{
			try
			{

				// Invert sign of resourceID because resource ID must be negative.
				resourceID*=-1;
				// For example, resource ID 101 becomes index -101, which ExtractIconEx treats as a
				// resource ID rather than a position in the module.
				SetIconWithIndex(module, resourceID);
			}
			catch (Exception e)
			{
				ErrorTrace.WriteLine(this,e.Message);
				throw;
			}
		}
	
		// <summary>
		// Set the Icon to be displayed in the header of ArchiveWizard.
		// Normally, ReportExplorer and its components pass -2 to 
		// get the icon in the executable, not the resources.
		// An iconIndex of 0 would tell Windows to get the first icon in the
		// module.
		// </summary>
		public void SetIconWithIndex(string module, int iconIndex)
		{
            try
			{
				VerifyNotDisposed();
				// Free up the old icon resources if we have them.
				_icon = null;
				if (_hIcon != IntPtr.Zero)
				{
					DestroyIcon(_hIcon);
					_hIcon = IntPtr.Zero;
				}

                // Load the Icon.
                IntPtr[] phSmall;
                phSmall = new IntPtr[] { IntPtr.Zero };
                // Only the small icon is requested, one icon, with no large-icon array. If nothing
                // is found, phSmall[0] stays zero and the form gets a null icon.
                ExtractIconEx(module, iconIndex, null, phSmall, 1);

                if (phSmall[0] != IntPtr.Zero)
				{
					_hIcon = phSmall[0];
					// Icon.FromHandle does not take ownership of the handle, so _hIcon is kept and
					// must later be released with DestroyIcon; disposing _icon alone would not
					// free it.
					_icon = Icon.FromHandle(_hIcon);
				}
			}
			catch (Exception e)
			{
				ErrorTrace.WriteLine(this,e.Message);
				throw;
			}
		}

        /// <summary>
        /// Set the Current Connection information so we can connect
        /// back to the database without user intervention.
        /// See ConnectionInfo.cs
        /// </summary>
        /// <param name="currentConnectionInfo">IConnectionInfo type = ConnectionInfo object</param>
        public void SetCurrentConnection(object currentConnectionInfo)
		{
			// A null argument clears the connection. An object that does not implement
			// IConnectionInfo throws InvalidCastException here.
			_currentConnectionInfo = (IConnectionInfo) currentConnectionInfo;
		}

		
		/// <summary>
		/// Set ArchiveWizard width and height
		/// </summary>
		/// <param name="width">ArchiveWizard width</param>
		/// <param name="height">ArchiveWizard height</param>
		public void SetClientSize(int width, int height)
		{
			_clientWidth = width;
			_clientHeight = height;

		}


		/// <summary>
		/// Set ArchiveWizard minimum width and height.
		/// </summary>
		/// <param name="width">minimum width</param>
		/// <param name="height">minimum height</param>
		public void SetMinimumSize(int width, int height)
		{
			_minimumWidth = width;
			_minimumHeight = height;

		}

		/// <summary>
		/// Allow a method to add an object
		/// that the client can retrieve from the event handler.
		/// for example, embedded webbrowser options to use.
		/// </summary>
		/// <param name="hashKey">the hashkey passed by the client</param>
		/// <param name="hashObject">The object to retrieve. Check for null when retrieving</param>
		public void SetClientDataHashTableEntry(string hashKey, object hashObject) 
		{

			try
			{

				if (_clientDataHashTable == null)
				{
					_clientDataHashTable = new Hashtable();
				}

				// Hashtable.Add throws on a duplicate or null key. The exception is logged and
				// rethrown, and the existing entry is kept.
				_clientDataHashTable.Add(hashKey, hashObject);
			}
			catch (Exception e)
			{
				ErrorTrace.WriteLine(this,e.Message);
				throw;
			}
		}
		
		
		#region IDispose Members

		// Summary:
		//	 Implementation of IDisposable interface.
		public void Dispose()
		{
			if (!_disposed)
			{
				Dispose(true);
				// From here on, ShowDialog and SetIconWithIndex throw ObjectDisposedException.
				_disposed = true;
				// The handle is already released, so the finalizer has nothing left to do.
				GC.SuppressFinalize(this);
			}
		}


		// --------
		// Summary:
		//	 Free managed code objects if called from Dispose().
		//	 Always free unmanaged objects such as Icons.
		// --------
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Free managed code objects if called from Dispose()
				if (_icon != null)
				{
					_icon.Dispose();
					_icon = null;
				}
			}

			// Always free unmanaged objects.
			if (_hIcon != IntPtr.Zero)
			{
				// This runs on both paths, because disposing _icon does not destroy a handle
				// obtained through FromHandle.
				DestroyIcon(_hIcon);
				_hIcon = IntPtr.Zero;
			}
		}

		#endregion IDispose Members
	
		// Summary:
		//	 Generate an exception if this object has been disposed of already.
		private void VerifyNotDisposed()
		{
			if(_disposed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}
		}


	}
}
