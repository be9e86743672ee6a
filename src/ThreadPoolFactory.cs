/*
 * Runs each queued callback on a new dedicated thread named after info rather than on the .NET
 * thread pool, and always reports success.
 */
using System.Reflection;
using System.Threading;
using log4net;

namespace FeedExpress {
  public class ThreadPoolFactory {
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private static ThreadPoolFactory self = new ThreadPoolFactory();

    private ThreadPoolFactory() {
    }

    public static ThreadPoolFactory getInstance() {
      return self;
    }

    public bool queueUserWorkItem(ThreadStart callBack, object data, string info) {
      Thread t = new Thread(callBack);
      // Background threads don't keep the process alive at exit.
      t.IsBackground = true;
      t.Name = info;
      t.Start();
      if (log.IsDebugEnabled)
        log.Debug("Starting new thread for " + info);
      return true;
    }

    private void queueChecker() {
    }
  }
}
