/*
 * Callback contract for RTF parsing events: document start and end, info, keywords, single
 * characters and images with width and height, each call also carrying the Reader.
 */
namespace Obmevel.Utils.RTF
{
	public interface ICallback
	{
		void StartDocument(Reader reader);
		void EndDocument(Reader reader);
		void ProcessInfo(Reader reader, Info.Info info);
		void ProcessKeyword(Reader reader, Keywords.Keyword  keyword);
		void ProcessChar(Reader reader, char ch);
		void ProcessImage(Reader reader, System.Drawing.Image internalImage, int width, int height);
	}
}
