/*
 * Manages the appliance's user accounts in a WPF window. It fetches the user list as JSON through
 * BridgeWrapper and shows it in a list view bound to an observable collection. From there the
 * operator can add, delete or rename a user, change a user's password, or hand over administrator
 * rights. Each action that changes users on the appliance ends with the same three steps: clear
 * the collection, refetch the whole list, and resize the ID and Name columns to their widest text.
 * Focus handlers hide and show hint labels on the input boxes, and key and text-change handlers
 * limit which characters can be typed. UsersInfo and UsersData are the shapes the JSON is
 * deserialized into.
 */
using BoxMini.Model;
using BoxMini.View;
using GrpClient;
using GartaNo.Util;
using Newtonsoft.Json;
using SimpleHttpServer;
using SimpleHttpServer.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BoxMini
{
    /// <summary>
    /// UserSetWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UserSetWindow
    {
        /// <summary>
        /// This is the list view's ItemsSource, set in the constructor, so every Clear, Add and
        /// Insert shows up in the view at once. GetUsersInfo only appends to it, so callers must
        /// Clear it first or every user would appear twice.
        /// </summary>
        public ObservableCollection<UsersInfo> _UserInfo = new ObservableCollection<UsersInfo>(); // 유저 정보 리스트
        #region 초기화

        /// <summary>
        /// 초기화
        /// </summary>
        public UserSetWindow()
        {
            InitializeComponent();      // 화면 구성 초기화

			// Dragging the custom titleBar element with the left button moves the whole window.
			titleBar.MouseLeftButtonDown += (o, e) => { DragMove(); };
            UsersListVeiw.ItemsSource = _UserInfo;
        }

        /// <summary>
        /// Window Loaded Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The fetch must come before the resize, because column widths are measured from the
            // collection's contents. On first load the collection is still empty, so no Clear is
            // needed.
            GetUsersInfo();
            ResizeGridViewColumn();
        }

        /// <summary>
        /// Window Closed Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
        }

        #endregion

        #region 유저 목록 갱신
        /// <summary>
        /// Appends the appliance's users to _UserInfo and updates the count label. A null result
        /// from the bridge adds nothing and leaves the label unchanged.
        /// </summary>
        private void GetUsersInfo()
        {
            try
            {
                // Any exception, such as malformed JSON or a missing Users list, is caught and
                // logged below. The collection then keeps whatever rows were added before the
                // failure.
                var userInfo = BridgeWrapper.BoxApplianceUsersInfo();

                CyraVan.Debug($"GetUsersInfo : {userInfo}");
                if (userInfo != null)
                {
                    UsersData _UserList = new UsersData();
                    _UserList = JsonConvert.DeserializeObject<UsersData>(userInfo);

                    // Shows the current user count over the licensed maximum; for example, 3 users
                    // with a limit of 5 reads "3/5".
                    UserCount_Label.Content = $"{_UserList.Users.Count.ToString()}/{Common.Instance.LicenseMaxUsers}";

                    for (int i = 0; i < _UserList.Users.Count; i++)
                    {
                        // When the signed-in user is an administrator and this entry is their own
                        // account, Administrator is forced to true and the row is inserted at the
                        // top. For example, users [a, b, me] with me as admin are listed as me, a,
                        // b. The flag also hides that row's delete icon through
                        // UsersInfo.DeleteItemImage.
                        if (Common.Instance.IsAdmin && Common.Instance.UserID.Equals(_UserList.Users[i].User_id))
                        {
                            _UserList.Users[i].Administrator = true;
                            _UserInfo.Insert(0, _UserList.Users[i]);
                        }
                        else
                            _UserInfo.Add(_UserList.Users[i]);
                    }
                }
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }
        }
        #endregion

        /// 유저 삭제
        #region Delete User

        /// <summary>
        /// 유저 삭제 버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteUser_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The sender is cast to Image, and its Tag to the row's UsersInfo. A click from
                // any other element, or a Tag of another type, throws InvalidCastException, which
                // the catch below logs.
                Image imgDelete = (Image)sender;                // 삭제 버튼의 Image
                var item = (UsersInfo)imgDelete.Tag;            // 리스트의 아이템

                string msg = string.Format(Common.GetString("Msg_DeleteUser"), item.User_id); // 삭제 하시겠습니까?

                // Removal goes ahead only when the confirmation box returns true for OK.
                if (Common.Instance.ShowMessageBox(this, Common.GetString("DeleteUser") /* 유저 삭제 */, msg, ViewModel.MessageViewModel.ButtonType.TYPE_OKCANCEL))
                {
                    var error = BridgeWrapper.BoxApplianceRemoveUser(item.User_id);      // 유저 삭제

                    // A failure code is passed to DisplayError together with the remove-user
                    // message code and two localized strings. The list is rebuilt below either
                    // way.
                    if (error != (int)Marshaller.ErrorCode.StatusSuccess)
                    {
                        Common.DisplayError(this, error, (int)Marshaller.ErrorCode.MsgCodeRemoveUser, Common.GetString("DeleteError"), Common.GetString("CantRemoveAdministrator"));
                    }
                    // Rebuilds the list from the appliance's current state, so the view reflects
                    // what actually happened rather than assuming the delete worked.
                    _UserInfo.Clear();
                    GetUsersInfo();
                    ResizeGridViewColumn();
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }
        #endregion



        #region Change User Name
        /// <summary>
        /// Opens ChangeUserNameView modally for the clicked row's user. The list is rebuilt only
        /// when the dialog closes with a DialogResult of true; a null or false result leaves it
        /// untouched.
        /// </summary>
        private void ChangeUserName_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                Image imgChangeUserName = (Image)sender;
                var item = (UsersInfo)imgChangeUserName.Tag;

                bool Success_Cancel = false; ;
                var changePassWindow = new ChangeUserNameView() { Owner = this };
                changePassWindow.SetInfo(item.User_id);
                // ShowDialog blocks until the dialog closes, so DialogResult is read only
                // afterwards.
                changePassWindow.ShowDialog();

                // These nested checks together mean DialogResult == true.
                if (changePassWindow.DialogResult.HasValue)
                    if (changePassWindow.DialogResult.Value)
                        Success_Cancel = true;

                if (Success_Cancel)
                {
                    _UserInfo.Clear();
                    GetUsersInfo();
                    ResizeGridViewColumn();
                }

            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }
        #endregion

        #region AddUser

        /// <summary>
        /// 유저 추가 버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddUser_Click(object sender, RoutedEventArgs e)
        {
            // 유저 이름 유효성 체크
            if (string.IsNullOrEmpty(User_NameBox.Text) || string.IsNullOrWhiteSpace(User_NameBox.Text))
            {
                // The checks run in order and stop at the first failure, each with its own
                // message. The order is: name present, name characters, ID present, ID characters,
                // ValidatePassword, password not blank, then license capacity. Only after all of
                // them pass is the bridge called.
                Common.Instance.ShowMessageBox(this, "", Common.GetString("InputUserName"), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                return;
            }

            // Every character outside ASCII letters, digits and Hangul syllables is stripped, and
            // the result is compared with the original. For example, "Kim_01" becomes "Kim01", the
            // two differ, and the error is shown.
            string str = System.Text.RegularExpressions.Regex.Replace(User_NameBox.Text, "[^a-zA-Z0-9가-힣]", "", System.Text.RegularExpressions.RegexOptions.Singleline);
            if (!User_NameBox.Text.Equals(str))
            {
                Common.Instance.ShowMessageBox(this, "", Common.GetString("InputUserNameError"), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                return;
            }
            if (string.IsNullOrEmpty(User_IDBox.Text) || string.IsNullOrWhiteSpace(User_IDBox.Text))
            {
                Common.Instance.ShowMessageBox(this, "", Common.GetString("InputUserID"), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                return;
            }

            // Uses the same strip-and-compare test, but only ASCII letters and digits are kept, so
            // Hangul accepted in names is rejected in IDs.
            str = System.Text.RegularExpressions.Regex.Replace(User_IDBox.Text, "[^a-zA-Z0-9]", "", System.Text.RegularExpressions.RegexOptions.Singleline);
            if (!User_IDBox.Text.Equals(str))
            {
                Common.Instance.ShowMessageBox(this, "", Common.GetString("InputUserIDError"), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                return;
            }

            string failedText = string.Empty;
            // ValidatePassword returns its own failure text through failedText, which is shown as
            // it is.
            if (!Common.Instance.ValidatePassword(User_PWBox.Password, out failedText))
            {
                Common.Instance.ShowMessageBox(this, "", failedText, ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                return;
            }
            // 비밀번호 유효성 체크
            if (string.IsNullOrEmpty(User_PWBox.Password) || string.IsNullOrWhiteSpace(User_PWBox.Password))
            {
                Common.Instance.ShowMessageBox(this, "", Common.GetString("InputUserPassword"), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                return;
            }

            // 라이센스 체크
            if (Common.Instance.LicenseMaxUsers <= _UserInfo.Count)
            {
                // The limit is compared with the number of rows currently loaded. With a limit of
                // 5 and 5 rows, the add is refused before the bridge is called.
                Common.Instance.ShowMessageBox(this, "", Common.GetString("ExceededUser_Msg"), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                return;
            }

            // The raw text box values are sent as ID, name and password, in that order.
            var error = BridgeWrapper.BoxApplianceAddUser(User_IDBox.Text, User_NameBox.Text, User_PWBox.Password);

            if (error == (int)Marshaller.ErrorCode.StatusSuccess)
            {
                // On success the list is rebuilt so the new user appears, then the inputs are
                // reset.
                _UserInfo.Clear();
                GetUsersInfo();
                ResizeGridViewColumn();

                // 텍스트 박스 EMPTY
                User_NameBox.Text = "";
                // Setting Text or Password in code does not raise LostFocus. The handlers are
                // therefore called directly with nulls to bring the hints back; they do not read
                // sender or e.
                User_NameBox_LostFocus(null, null);
                User_IDBox.Text = "";
                User_IDBox_LostFocus(null, null);
                User_PWBox.Password = "";
                User_PWBox_LostFocus(null, null);

            }
            else
            {
                // An existing user gets a dedicated message. Any other code is inserted into the
                // FailAddUser format string.
                if (error == (int)Marshaller.ErrorCode.StatusUserExist)
                {
                    Common.Instance.ShowMessageBox(this, "", Common.GetString("FailSameAddUser"), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                }
                else
                {
                    Common.Instance.ShowMessageBox(this, "", string.Format(Common.GetString("FailAddUser"), error.ToString()), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                }
            }
        }
        #endregion
        #region 리스트뷰 칼럼 확대 축소
        /// <summary>
        /// 리스트뷰 ID 사이즈 설정
        /// </summary>
        private void ResizeGridViewColumn()
        {
            // Measures each user's ID and name with System.Drawing at size 12 and adds 18 to each
            // width. Each column is then set to its largest result, so with no users both widths
            // become 0.
            CyraVan.Trace2("Enter");

            try
            {
                var font = new System.Drawing.Font("", 12f); // 메시지의 폰트와 크기 설정

                double ID_Length    = 0;
                double Name_Length  = 0;

                int _count = _UserInfo.Count();

                for (int i = 0; i < _count; i++)
                {
                    double idLength = 0;
                    double nameLength = 0;

                    // The small bitmap only supplies a Graphics object for MeasureString and is
                    // disposed after each row.
                    using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(100, 100)) // 이미지 생성
                    {
                        // A text that measures 60 wide gives a width of 78 after the 18 is added.
                        idLength = System.Drawing.Graphics.FromImage(bitmap).MeasureString(_UserInfo[i].User_id, font).Width + 18; // id의 길이 생성
                        nameLength = System.Drawing.Graphics.FromImage(bitmap).MeasureString(_UserInfo[i].Name, font).Width + 18; // name의 길이 생성
                    }
                    #region ID 가장 긴값 찾기
                    // ID_Length and Name_Length hold the running maximum across all rows.
                    if (ID_Length < idLength)
                    {
                        ID_Length = idLength;
                    }
                    #endregion 
                    #region Name 가장 긴값 찾기
                    if (Name_Length < nameLength)
                    {
                        Name_Length = nameLength;
                    }
                    #endregion 
                }

                // Column widths are assigned through Common.RunUI, which the existing comment says
                // runs the work on the UI thread.
                Common.RunUI(new Action(() => // UI Thread로 작업
                {
                    ID_Column.Width = ID_Length; // id의 길이 설정
                    Name_Column.Width = Name_Length; // name의 길이 설정
                }));
            }
            catch (Exception e)
            {
                CyraVan.Exception(e.ToString());
            }

            CyraVan.Trace2("Leave");
        }
        #endregion



        #region TextBox EventTrigger

        /// <summary>
        /// UserName 포커스 획득 Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void User_NameBox_GetFocus(object sender, RoutedEventArgs e)
        {
            // Focus hides the hint; LostFocus shows it again only if the box is empty.
            User_NameHint.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// UserName 포커스 잃음 Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void User_NameBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // A length below 1 means the box is empty, so the placeholder hint is shown again.
            if (User_NameBox.Text.Length < 1)
            {
                User_NameHint.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// UserID 포커스 획득 Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void User_IDBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Unlike the other boxes, the ID box also calls ChangeIME with false for this window's
            // handle, in line with the ID rule of ASCII letters and digits only.
            Common.Instance.ChangeIME(false, Common.Instance.GetWindowHandle(this));

            User_IDHint.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// UserID 포커스 잃음 Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void User_IDBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (User_IDBox.Text.Length < 1)
            {
                User_IDHint.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// UserPW 포커스 획득 Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void User_PWBox_GotFocus(object sender, RoutedEventArgs e)
        {
            User_PWHint.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// UserPW 포커스 잃음 Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void User_PWBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // A PasswordBox keeps its content in Password rather than Text, so that is what is
            // tested for emptiness.
            if (User_PWBox.Password.Length < 1)
            {
                User_PWHint.Visibility = Visibility.Visible;
            }
        }

        #endregion

        #region Title Bar

        /// <summary>
        /// 유저 보안 설정 화면 최소화 버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Minimize_Click(object sender, RoutedEventArgs e)
        {
            // Minimizing only changes WindowState; the list and the inputs are kept.
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 닫기 유저 보안 설정 화면 버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Titlebar_CloseBtn(object sender, RoutedEventArgs e)
        {
            // Both close buttons end up here, since CloseBtn_Click delegates to this handler.
            this.Close();
        }

        /// <summary>
        ///  닫기 유저 보안 설정 화면 버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // The arguments are unused by Titlebar_CloseBtn, so nulls are passed.
            Titlebar_CloseBtn(null, null);

        }

        #endregion


        #region Enter 입력

        /// <summary>
        /// 유저 보안 설정 Add User Btn Enter Key 입력 버튼
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddUser_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter runs the same validation and add as the button. All other keys pass
            // through untouched.
            if (e.Key == Key.Return)
            {
                AddUser_Click(null, null);
            }
        }

       #endregion


        #region  키보드 입력 제한
        /// <summary>
        /// 키보드 입력 제한 ID
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviwKeyDown(object sender, KeyEventArgs e)
        {
            // As a preview handler, this runs before the control acts on the key. Setting Handled
            // to true swallows every key outside the allowed list. The D0–Z range relies on the
            // Key enum ordering digits before letters, and End–Down covers End, Home and the arrow
            // keys. ImeProcessed lets IME composition through, so character-level rules are left
            // to the TextChanged handlers.
            Key _key = e.Key;
            if( (Key.D0 <= _key && _key <= Key.Z) ||    // 숫자, 영문 A ~ Z
                (Key.NumPad0 <= _key && _key <= Key.NumPad9) ||   // 숫자
                (Key.Back == _key ) ||  // Backspace
                (Key.End <= _key && _key <= Key.Down) ||          // End, Home, 방향키
                (Key.Delete == _key) ||                           // Delete
                (Key.Tab == _key) ||                               // Tab
                (Key.ImeProcessed == _key)                        // 한글입력
                )
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;

        }
        /// <summary>
        /// 키보드 입력 제한 ID
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewKeyDown_Sub(object sender, KeyEventArgs e)
        {
            // This filter is the same as OnPreviwKeyDown, except that Space is also allowed.
            Key _key = e.Key;
            if ((Key.D0 <= _key && _key <= Key.Z) ||    // 숫자, 영문 A ~ Z
            (Key.NumPad0 <= _key && _key <= Key.NumPad9) ||   // 숫자
            (Key.Back == _key) ||  // Backspace
            (Key.End <= _key && _key <= Key.Down) ||          // End, Home, 방향키
            (Key.Delete == _key) ||                           // Delete
            (Key.Tab == _key) ||                               // Tab
            (Key.Space == _key) ||                               // Space
            (Key.ImeProcessed == _key)                        // 한글입력
            )
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }
        #endregion


		#region 한글&특수문자 입력 제한

		/// <summary>
		/// After each change, the character just before the caret is passed to CheckInputChar_Sub.
		/// If that returns false, the character is removed and the caret moved back one place. For
		/// example, text "abc" with the caret at 3 checks the character at index 2 and, if
		/// rejected, leaves "ab" with the caret at 2.
		/// </summary>
		private void UserName_TextChanged(object sender, TextChangedEventArgs e)
		{
			

			int _cursorIndexan = User_NameBox.SelectionStart;
			// A caret at 0 has no character before it to check, so the handler returns.
			if (_cursorIndexan == 0)
			{
				return;
			}

			if (!Common.Instance.CheckInputChar_Sub(User_NameBox.Text,_cursorIndexan)) // false 면 입력 제한
			{
				// The character removed is the one just before the caret, not necessarily the last
				// one in the text.
				User_NameBox.Text = User_NameBox.Text.Remove(_cursorIndexan - 1, 1);
				User_NameBox.SelectionStart = _cursorIndexan - 1;
				Console.WriteLine("False");
			}
			Console.WriteLine("True");
		}

		/// <summary>
		/// 텍스트 박스 가장 중요한 부분
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserID_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Works like UserName_TextChanged but uses CheckInputChar, and also shows a warning
			// after removing the rejected character.
			int _cursorIndex = User_IDBox.SelectionStart;
			if (_cursorIndex == 0)
			{
				return;
			}

			//마지막 글자를 입력했는데 그 입력한 글자가 한글이다. 지워라. -> 실질적으로 text 에 추가된 부분은 숨겨진 상태. 
			if (!Common.Instance.CheckInputChar(User_IDBox.Text, _cursorIndex)) // false 면 입력 제한
			{
				// Removing the character and moving the caret back happen before the warning box
				// opens, so the box already shows the corrected text behind it.
				User_IDBox.Text = User_IDBox.Text.Remove(_cursorIndex - 1, 1);
				User_IDBox.SelectionStart = _cursorIndex - 1;
				Common.Instance.ShowMessageBox(this, Common.GetString("MainTitle"), Common.GetString("InputNotAllow"), ViewModel.MessageViewModel.ButtonType.TYPE_OK);
				return;
			}
		}





		#endregion



        #region Change PassWord

        /// <summary>
        /// Opens PasswordWindow modally for the clicked row and rebuilds the list only when it
        /// closes with a true DialogResult.
        /// </summary>
        private void ChangePassword_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                Image imgChagePassWord = (Image)sender;
                var item = (UsersInfo)imgChagePassWord.Tag;

                bool Success_Cancel = false; ;
                var configWindow = new PasswordWindow() { Owner = this };
                // SetInfo must run before ShowDialog, because ShowDialog blocks until the dialog
                // closes. It passes true, the row's ID and its name.
                configWindow.SetInfo(true, item.User_id, item.Name);
                configWindow.ShowDialog();

                if (configWindow.DialogResult.HasValue)
                    if (configWindow.DialogResult.Value)
                        Success_Cancel = true;

                if (Success_Cancel)
                {
                    _UserInfo.Clear();
                    GetUsersInfo();
                    ResizeGridViewColumn();
                }

            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }

        #endregion

        #region AdminChange
        /// <summary>
        /// Asks for confirmation, then asks the appliance to make the clicked user the
        /// administrator. On failure the error code is shown and the window stays open. On success
        /// the application shuts down.
        /// </summary>
        private void AdminChange_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image imgAdminChage = (Image)sender;                // 관리자 변경 버튼의 Image
                var item = (UsersInfo)imgAdminChage.Tag;            // 리스트의 아이템

                string msg = string.Format(Common.GetString("Msg_AdminChange"), item.User_id); // 관리자를 변경 하시겠습니까?

                if (Common.Instance.ShowMessageBox(this, Common.GetString("AdminChange") /* 관리자 변경 */, msg, ViewModel.MessageViewModel.ButtonType.TYPE_OKCANCEL))
                {
                    // The returned code is inserted into the CantChangeAdministrator format string
                    // when it is not StatusSuccess.
                    var error = BridgeWrapper.BoxApplianceChangeAdmin(item.User_id);      // 관리자 변경
                    if (error != (int)Marshaller.ErrorCode.StatusSuccess)
                    {
                        string errorMsg = string.Format(Common.GetString("CantChangeAdministrator"), error);   // 관리자 변경을 할 수 없습니다. ({0})
                        Common.Instance.ShowMessageBox(this, Common.GetString("AdminChangeError"), errorMsg /* 관리자 변경 오류 */, ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                    }
                    else
                    {
                        // 프로그램 종료
                        System.Threading.Thread.Sleep(500);
                        // After a 500 ms pause, a success message is shown and must be dismissed
                        // before closing continues.
                        msg = string.Format(Common.GetString("AdminChangeSuccess"), item.User_id);
                        Common.Instance.ShowMessageBox(this, Common.GetString("AdminChange"), msg, ViewModel.MessageViewModel.ButtonType.TYPE_OK);
                        // The list is not rebuilt on success, because the window is closed and
                        // Common.ExitApplication is then called with false and true.
                        this.Close();
                        Common.ExitApplication(false, true);
                    }   
                }
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
            }
        }
        #endregion
    }

    /// <summary>
    /// 유저 목록에 대한 내용 클래스 
    /// </summary>
    public class UsersInfo : ModelBase      // 유저 목록에 보안 설정에 대한 클래스
    {
        /// <summary>
        /// Json.NET fills these properties from the fields of each entry in the Users array.
        /// </summary>
        public string User_id { get; set; }
        public string Name { get; set; }
        public bool Administrator { get; set; }

        /// <summary>
        /// This is computed from Administrator on every read rather than stored, and is empty for
        /// non-administrators.
        /// </summary>
        public string AdminText
        {
            get
            {
                if (Administrator)
                {
                    return Common.GetString("Admin");
                }
                return "";
            }
        }

        /// <summary>
        /// An administrator row has its delete icon set to Hidden, which keeps its layout space, so
        /// the flagged account cannot be deleted from this list.
        /// </summary>
        public Visibility DeleteItemImage
        {
            get
            {
                if (Administrator)
                {
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }

        }

        /// <summary>
        /// Returns the instance itself, giving bindings a path to the whole row object, such as the
        /// Tag that the click handlers cast back to UsersInfo.
        /// </summary>
        public UsersInfo Item
        {
            get { return this; }
        }
    }

    /// <summary>
    /// This is the root object of the JSON from BoxApplianceUsersInfo. If the JSON has no Users
    /// key, Users stays null and GetUsersInfo throws on Count, which it then logs.
    /// </summary>
    public class UsersData
    {
        public List<UsersInfo> Users { get; set; }      // 유저 목록
    }


    /// <summary>
    /// Event data that carries a progress value as a string in _progress.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public string _progress { get; set; }           // 진행율
    }
}
