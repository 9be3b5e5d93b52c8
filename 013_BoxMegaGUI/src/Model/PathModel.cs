/*
 * Represents one file, folder, root or go-to-parent entry for a tree or list view. Setting Path
 * derives the other fields. For a root entry it builds the Display text. For a normal entry it
 * reads date, size, name, parent path and the directory attribute from disk, then sets Type, which
 * also sets Kind. It then schedules SyncUIItem on the UI thread. SyncUIItem chooses a resource
 * image for folders and missing files, or a shell icon for existing files, and caches each image
 * through FileICon. Setting IsExpanded to true raises EvtExpanded so a listener can fill Items.
 */
using GartaNo.Util;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace BoxMegaGUI.Model
{
    public class PathModel : ModelBase
    {
        /// <summary>
        /// Each constructed instance gets a fresh GUID string; the copy constructor reuses the
        /// source's value, so a copy and its source share the same id.
        /// </summary>
        public string UUid { get; private set; }
        public ObservableCollection<PathModel> Items { get; private set; } =
            new ObservableCollection<PathModel>();
        public event EventHandler<NMEventArgs> EvtExpanded = null;

        private System.Windows.Media.ImageSource _imgSource = null;

        private PathType _type = PathType.Folder;
        private string _fullPath = string.Empty;
        private string _imagePath = "/Resources/ImageAll/Common/folder.png";
        private string _Display = string.Empty;
        private string _Name = string.Empty;

        public bool IsLoadSub { get; set; } = false;

        private string _Kind = string.Empty;
        private long _size = 0;
        private DateTime _date = DateTime.Now;

        private bool _IsChecked = false;
        private bool _IsSelected = false;
        private bool _IsExpanded = false;
        private bool _isGotoParentFolder = false;


        /// <summary>
        /// The flags have private setters and are fixed here before any Path assignment, which
        /// matters because the Path setter branches on IsGotoParentFolder and IsRootPath.
        /// </summary>
        public PathModel(PathType type = PathType.Folder, bool isMegaPath = true, bool isRootPath = false, bool isGotoParentFolder = false)
        {
            IsRootPath = isRootPath;
            IsMegaPath = isMegaPath;
            Type = type;
            IsGotoParentFolder = isGotoParentFolder;

            // 확인용
            UUid = Guid.NewGuid().ToString();
        }


        /// <summary>
        /// Only the type, the flags and UUid are copied; path, name, display text, image and Items
        /// stay at their defaults until Path is set on the copy.
        /// </summary>
        public PathModel(PathModel obj)
        {
            Type = obj.Type;
            IsRootPath = obj.IsRootPath;
            IsMegaPath = obj.IsMegaPath;
            IsGotoParentFolder = obj.IsGotoParentFolder;

            UUid = obj.UUid;
        }


        /// <summary>
        /// Kind is only updated for Folder and File; any other value leaves the previous Kind in
        /// place.
        /// </summary>
        public PathType Type
        {
            get { return _type; }
            private set
            {
                _type = value;
                switch (_type)
                {
                    case PathType.Folder:
                        Kind = Common.GetResString("Label_Folder");
                        break;
                    case PathType.File:
                        Kind = Common.GetResString("Label_File");
                        break;
                }
                OnPropertyChanged("Type");
            }
        }
        public string Path
        {
            get { return _fullPath; }
            set
            {
                _fullPath = value;
                // For a go-to-parent entry only the raw path is stored; ToolTip builds its text
                // from it and nothing is read from disk.
                if(!IsGotoParentFolder)
                {
                    if (IsRootPath)
                    {
                        // A Name set beforehand is kept. For example, Name "Docs" with path
                        // "D:\Docs" gives Display "Docs [ D:\Docs ]". Root entries do not run
                        // SyncUIItem here, so ImgSrc keeps its previous value.
                        if (string.IsNullOrWhiteSpace(Name)) Name = _fullPath;
                        ParentPath = _fullPath;
                        Display = $"{Name} [ {_fullPath} ]";
                    }
                    else
                    {
                        // If any read fails, for example because the path no longer exists, the
                        // exception is logged. Fields assigned before the failing call keep their
                        // new values, while Type and the icon stay unchanged.
                        try
                        {
                            Date = NMFile.GetDate(_fullPath);
                            Size = NMFile.GetSize(_fullPath);
                            Name = NMFile.GetName(_fullPath);
                            ParentPath = NMFile.GetParentPath(_fullPath);
                            Display = Name;

                            FileAttributes attributes = File.GetAttributes(_fullPath);
                            FileAttributes isDir = attributes & FileAttributes.Directory;

                            // Type has to be set before SyncUIItem, because SyncUIItem branches on
                            // it.
                            Type = (isDir == FileAttributes.Directory) ? PathType.Folder : PathType.File;

                            Common.RunUI(()=>
                            {
                                SyncUIItem();
                            });
                        }
                        catch(Exception ex)
                        {
                            CyraVan.Exception(ex.Message);
                        }
                        finally
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plain auto-property: changing it raises no PropertyChanged.
        /// </summary>
        public string ParentPath { get; set; }

        #region UI와 Sync 안맞는 아이템


        public System.Windows.Media.ImageSource ImgSrc
        {
            get { return _imgSource; }
            set
            {
                _imgSource = value;
                OnPropertyChanged("ImgSrc");
            }
        }

        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                _imagePath = value;
                OnPropertyChanged("ImagePath");
            }
        }

        /// <summary>
        /// Item을 표시하기 위한 문자열
        /// <br/>[폴더이름] [폴더/ 파일커퓨터상]의 형태를 가진다.
        /// </summary>
        public string Display
        {
            get { return _Display; }
            set
            {
                _Display = value;
                OnPropertyChanged("Display");
            }
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Computed from Path and IsGotoParentFolder, with no change notification of its own when
        /// Path changes.
        /// </summary>
        public string ToolTip
        {
            get
            {
                if(IsGotoParentFolder)
                {
                    return $"Goto {Path}";
                }
                else
                {
                    return Path;
                }
            }
        }

        public string Kind
        {
            get { return _Kind; }
            set
            {
                _Kind = value;
                OnPropertyChanged("Kind");
            }
        }

        /// <summary>
        /// FileSize is derived from the size, so its notification is raised here too.
        /// </summary>
        public long Size
        {
            get { return _size; }
            set
            {
                _size = value;
                OnPropertyChanged("Size");
                OnPropertyChanged("FileSize");
            }
        }

        /// <summary>
        /// Folders show an empty string; files show the raw Size number with no unit formatting.
        /// </summary>
        public string FileSize
        {
            get
            {
                if (Type != PathType.File) return string.Empty;
                return _size.ToString();
            }
        }

        public DateTime Date
        {
            get { return _date; }
            set 
            {
                _date = value;
                OnPropertyChanged("Date");
                OnPropertyChanged("UpdateTime");
            }
        }

        /// <summary>
        /// Uses the format string from resources with the invariant culture; the Date setter raises
        /// this property's notification.
        /// </summary>
        public string UpdateTime
        {
            get
            {
                CultureInfo currInfo = new CultureInfo("en-US");
                return _date.ToString(Common.GetResString("UpdateTime_Format"), CultureInfo.InvariantCulture);
            }
        }

        #endregion
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// EvtExpanded fires each time the value is set to true, even if it was already true, and
        /// never on collapse.
        /// </summary>
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                _IsExpanded = value;
                OnPropertyChanged("IsExpanded");
                if (_IsExpanded)
                {
                    if (EvtExpanded != null)
                    {
                        EvtExpanded(this, new NMEventArgs(IsExpanded));
                    }
                }
            }
        }


        /// <summary>
        /// 시스템 최상위 경로인지 확인한다.
        /// <br/>1. True : PathController에서 관리하는 Root 아이템
        /// <br/>2. False : PathModel의 Item
        /// </summary>
        public bool IsRootPath { get; private set; }

        /// <summary>
        /// Mega 경로인지 확인한다
        /// <br/>1. True : Mega에서 관리하는 경로
        /// <br/>2. False : 일반 컴퓨터 경로
        /// </summary>
        public bool IsMegaPath { get; private set; }

        /// <summary>
        /// Only setting this to true schedules an icon refresh; setting it to false leaves the
        /// current image alone.
        /// </summary>
        public bool IsGotoParentFolder
        {
            get { return _isGotoParentFolder; }
            private set 
            { 
                _isGotoParentFolder = value;
                if (_isGotoParentFolder)
                {
                    Common.RunUI(()=>
                    {
                        SyncUIItem();
                    });
                }
                OnPropertyChanged("IsGotoParentFolder");
            }
        }

        /// <summary>
        /// Picks ImagePath and ImgSrc from Type, IsGotoParentFolder and whether the file exists,
        /// using FileICon as a shared image cache.
        /// </summary>
        protected void SyncUIItem()
        {
            if (Type == PathType.Folder)
            {
                if (IsGotoParentFolder)
                    ImagePath = "/Resources/ImageAll/Common/Folder_Back.png";
                else
                    ImagePath = "/Resources/ImageAll/Common/folder.png";

                // Image
                try
                {
                    // 데이터가 있는지 확인
                    var img_src = FileICon.GetImageSource(ImagePath);
                    // On a cache miss the image is loaded from this assembly's resources and
                    // stored under the ImagePath key, so later folders reuse the same bitmap.
                    if (img_src == null)
                    {
                        // 데이터가 없으면 기본 이미지 생성해서 캐시에 등록
                        string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
                        var uri = FileICon.GetResourceURI(assemblyName, ImagePath.TrimStart('/'));
                        BitmapImage bitmap = new BitmapImage(uri);
                        FileICon.SetImageSource(ImagePath, bitmap);
                        img_src = bitmap;
                    }
                    // The cached value must be a BitmapImage; any other type fails the cast, and
                    // that exception is logged below with ImgSrc left unchanged.
                    ImgSrc = (BitmapImage)img_src;
                }
                catch (Exception ex)
                {
                    // Only the stack trace is logged; ImgSrc keeps its previous value.
                    CyraVan.Debug(ex.StackTrace);
                }
            }
            else
            {
                ImagePath = "/Resources/ImageAll/Common/file.png";

                // Image
                try
                {
                    // Existing files share an icon per extension, so every ".pdf" file shows the
                    // icon taken from the first ".pdf" seen. A file without an extension is keyed
                    // by its file name, for example "Makefile".
                    if (NMFile.Exist(_fullPath))
                    {
                        string ext_name = System.IO.Path.GetExtension(_fullPath);
                        if (string.IsNullOrWhiteSpace(ext_name)) ext_name = System.IO.Path.GetFileName(_fullPath);

                        // 데이터가 있는지 확인
                        var img_src = FileICon.GetImageSource(ext_name);
                        if (img_src == null)
                        {
                            // 데이터가 없으면 기본 이미지 생성해서 캐시에 등록
                            var src = FileICon.getIcon(_fullPath);
                            FileICon.SetImageSource(ext_name, src);
                            img_src = src;
                        }
                        ImgSrc = (System.Windows.Media.ImageSource)img_src;
                    }
                    else
                    {
                        // A missing file falls back to the generic file.png resource, cached under
                        // its ImagePath key.
                        var img_src = FileICon.GetImageSource(ImagePath);
                        if (img_src == null)
                        {
                            // 데이터가 없으면 기본 이미지 생성해서 캐시에 등록
                            string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
                            var uri = FileICon.GetResourceURI(assemblyName, "Resources/ImageAll/Common/file.png");
                            BitmapImage bitmap = new BitmapImage(uri);
                            FileICon.SetImageSource(ImagePath, bitmap);
                            img_src = bitmap;
                        }
                        ImgSrc = (BitmapImage)img_src;
                    }
                }
                catch(Exception ex)
                {
                    CyraVan.Debug(ex.StackTrace);
                }
            }
        }
    }
}
