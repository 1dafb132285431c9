/*
 * Shares one pool of MxByte4 objects, created on the first Instance() call. The pool is built from
 * the arguments 2000 and true, with autoResize on, a resize factor of 1.5 and shuffle enabled.
 */
using UnityEngine;
using UnityEngine.Profiling;

namespace OBDEZA
{
    public class MSyvoriaPool
    {
        private static MSyvoriaPool _instance;

        private MObjectPool<MxByte4> _mxbytePool;

        public static MSyvoriaPool Instance()
        {
			if(_instance == null)
			{
				_instance = new MSyvoriaPool();
			}
            return _instance;
        }
        
        protected MSyvoriaPool() 
        {
            _mxbytePool = new MObjectPool<MxByte4>(2000, true);
            _mxbytePool.autoResize = true;
            _mxbytePool.autoResizeFactor = 1.5f;
            _mxbytePool.enableShuffle = true;
        }

        public MxByte4 Acquire()
        {
            MxByte4 result = _mxbytePool.AcquireObject();
            // Each object is reset before it is handed out, so callers get it in its reset state
            // whatever its earlier use.
            result.Reset();
            return result;
        }

        public void Release(MxByte4 obj)
        {
			if(obj == null)
			{
				// A null argument is ignored rather than passed to the pool.
				return;
			}
            _mxbytePool.ReleaseObject(obj);
        }
	}
}
