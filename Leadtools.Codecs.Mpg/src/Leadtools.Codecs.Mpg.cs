/*
 * Each override reinterprets the caller's raw dispatch pointer as its typed dispatch struct and
 * returns Module1's result unchanged.
 */
namespace Leadtools.Codecs.Mpg
{
    
    internal class MpgCodec: Leadtools.Internal.DefaultCodec
    {
        
        public MpgCodec()
        {
        }
        
        public override unsafe int fltInfo(System.IntPtr dispatch)
        {
			// The pointer is cast unchecked, so callers must pass an info dispatch block, not a
			// load or save one.
			return Module1.fltInfo(((_INFODISPATCH*)(dispatch.ToPointer())));
        }
		
		public override unsafe int fltLoad(System.IntPtr dispatch)
		{
			return Module1.fltLoad(((_LOADDISPATCH*)(dispatch.ToPointer())));
		}
		
		public override unsafe int fltSave(System.IntPtr dispatch)
		{
			return Module1.fltSave(((_SAVEDISPATCH*)(dispatch.ToPointer())));
		}
    }
}
