/*
 * Drives a wizard-style form through numbered pages by calling a public parameterless method named
 * "page" plus the page number on the form, such as page2 for page 2. A stack holds the visited
 * page numbers, with the current page on top, so that Back returns along the path actually taken.
 * Every navigation call goes through callPage, which checks the range, sets the Back, Next, Cancel
 * and Finish buttons, records the page and then invokes the form's method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace FeedExpress.UI
{
    public class PageNavigator
    {
        /// <summary>
        /// Holds boxed page numbers in visit order. callPage pushes each page it shows, and
        /// gotoPreviousPage pops them again.
        /// </summary>
        Stack mPageNavigations = new Stack();
        private int mCurrentPageNumber = 1;
        private int mLastPageNumber = 1;

        /// <summary>
        /// The logger is named after PageNavigator. It only records exceptions thrown by the form's
        /// page methods.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Form mForm;
        private Button mBackButton;
        private Button mNextButton;
        private Button mCancelButton;
        private Button mFinishButton;

        public PageNavigator(Form form, int lastPageNumber, Button backButton, Button nextButton, Button cancelButton, Button finishButton)
        {
            mForm = form;
            mLastPageNumber = lastPageNumber;
            mBackButton = backButton;
            mNextButton = nextButton;
            mCancelButton = cancelButton;
            mFinishButton = finishButton;
        }

        public Button backButton
        {
            get { return mBackButton; }
            set { mBackButton = value; }
        }
        public Button nextButton
        {
            get { return mNextButton; }
            set { mNextButton = value; }
        }
        public Button cancelButton
        {
            get { return mCancelButton; }
            set { mCancelButton = value; }
        }
        public Button finishButton
        {
            get { return mFinishButton; }
            set { mFinishButton = value; }
        }
        public int lastPageNumber
        {
            get
            {
                return mLastPageNumber;
            }
            set
            {
                mLastPageNumber = value;
            }
        }

        public void gotoFirstPage()
        {
            // Clearing first leaves page 1 as the only entry, so Back cannot go further than the
            // first page.
            mPageNavigations.Clear();
            callPage(1);
        }

        public void gotoPage(int pageNumber)
        {
            callPage(pageNumber);
        }

        public void gotoNextPage()
        {
            // Past the last page, callPage throws IndexOutOfRangeException.
            callPage(currentPageNumber + 1);
            
        }

        public void gotoPreviousPage()
        {
            // The top entry is the current page and is discarded. The next entry is popped too,
            // because callPage pushes it back. For example, [1,2,3] becomes [1,2]. This needs at
            // least two entries, or Stack.Pop throws InvalidOperationException.
            mPageNavigations.Pop();
            int previousPageNumber = ((int)mPageNavigations.Pop());
            callPage(previousPageNumber);
            
        }

        public void gotoLastPage()
        {
            callPage(mLastPageNumber);
        }

        /// <summary>
        /// This is passed as the argument list to every page method, so those methods must take no
        /// parameters.
        /// </summary>
        private static object[] emptyArray = new object[0];

        public int currentPageNumber
        {
            get
            {
                return mCurrentPageNumber;
            }
        }

        public bool isLastPage
        {
            get
            {
                return currentPageNumber == lastPageNumber;
            }
        }

        public void cancelNavigation()
        {
            // Drops the top entry without showing any page.
            if(mPageNavigations.Count >0)
                mPageNavigations.Pop();
        }


        private void callPage(int pageNumber)
        {
            
            if (pageNumber > lastPageNumber)
                throw new IndexOutOfRangeException("Can't goto page " + pageNumber + " since last page number is " + lastPageNumber);

            if (pageNumber < 1)
                throw new IndexOutOfRangeException("Can't goto page " + pageNumber + " since it's less than the first page");

            // Finish takes Next's position so that it replaces Next on the last page.
            mFinishButton.Location = mNextButton.Location;
            mBackButton.Visible = true;
            mCancelButton.Visible = true;
            mCancelButton.Enabled = true;
            mFinishButton.Visible = false;
            mNextButton.Enabled = true;
            mNextButton.Visible = true;
            mBackButton.Enabled = true;

            // With lastPageNumber 1, page 1 passes both checks: Back and Next are hidden and
            // Finish is shown.
            if (pageNumber == 1)
            {
                mBackButton.Visible = false;
                mFinishButton.Visible = false;
                mCancelButton.Visible = true;

            }
            if (pageNumber == lastPageNumber)
            {
                mNextButton.Enabled = false;
                mNextButton.Visible = false;
                mBackButton.Enabled = true;
                mCancelButton.Visible = true;
                mFinishButton.Visible = true;
                mFinishButton.Enabled = true;
            }

            mPageNavigations.Push(pageNumber);
            mCurrentPageNumber = pageNumber;
            string methodName = "page" + pageNumber;
            MethodInfo method = mForm.GetType().GetMethod(methodName);
            if(method == null)
                throw new NotImplementedException("Method " + methodName + " in class " + mForm.GetType().FullName + " isn't implemented");
            try
            {
                method.Invoke(mForm, emptyArray);
            }
            catch (Exception exception)
            {
                // MethodInfo.Invoke wraps the page method's exception in
                // TargetInvocationException, so InnerException is the original error. The
                // exception is logged and not rethrown, and the page stays recorded as current.
                log.Error("callPage", exception.InnerException);
            }
        }
    }
}
