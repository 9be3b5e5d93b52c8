using System;

namespace GartaNo
{
    /// <summary>
    /// 쓰레드 점검
    /// </summary>
    public static class ThreadHelper
    {
        /// <summary>
        /// 초기화 시점의 쓰레드 아이디 (메인 쓰레드 확인용)
        /// </summary>
        public static int MainThreadId
        {            
            // Stays 0 until Initialize is called, so IsOnMainThread is false on every thread
            // before then.
            get; // 읽기 전용 속성
            private set;
        }

        /// <summary>
        /// 클라이언트를 초기화 시, MainThread Id를 받아둠.
        /// </summary>
        /// <param name="mainThreadId"></param>
        public static void Initialize(int mainThreadId)
        {
            MainThreadId = mainThreadId;            
        }

        /// <summary>
        /// 현재 쓰레드가 MainThread에서 작동하는지 여부 확인.
        /// </summary>  
        public static bool IsOnMainThread => MainThreadId == Environment.CurrentManagedThreadId;
    }
}
