/*
 * Drawing contract built on System.Drawing types. An implementer receives pen, brush and font
 * selections, state save and restore, fill mode, character spacing, axis rotation and underline
 * toggles. It also receives string, arc, line, image and shape drawing calls, all with float
 * coordinates.
 */
using System.Drawing;

using Obmevel.Utils.Collections;

namespace Obmevel.Utils.WMF
{
	public interface ICallback
	{
		void SelectPen(System.Drawing.Pen pen);
		void SelectBrush(System.Drawing.Brush brush);
		void SelectFont(System.Drawing.Font font);

		void SaveState();
		void RestoreState();

		void AlternateFill(bool value);

		void CharSpacing(float value);
		/// <summary>
		/// StringWidth and FontMetrics are the only members that hand values back to the caller;
		/// every other member just receives a command.
		/// </summary>
		float StringWidth(char[] text, int count);
		void FontMetrics(out float height, out float ascent, out float descent);

		void RotateAxes(float x, float y, float angle);

		void StartUnderline();
		void EndUnderline();

		void DrawString(float x, float y, char[] text, int count);
		void DrawArc(float x, float y, float w, float h, float startAngle, float endAngle);
		void DrawLine(float x1, float y1, float x2, float y2);
		void DrawLines(PointF[] points);
		void DrawImage(Image image, float x, float y, float width, float height);

		void FillArc(float x, float y, float w, float h, float startAngle, float endAngle);
		void FillChord(float x, float y, float w, float h, float startAngle, float endAngle);
		void FillEllipse(float x, float y, float w, float h);
		void FillPath(float x, float y, Array data);
		void FillPolygon(PointF[] points);
		void FillRectangle(float x, float y, float w, float h);
		void FillRoundRect(float x, float y, float w, float h, float ew, float eh);
	}
}
