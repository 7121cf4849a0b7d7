using System.Collections.Generic;
using System.Drawing;

namespace ELROTOR.KD.OpSpecDisplayApp
{
    /// <summary>
    /// These are the display options for one view. Global.ViewList holds one entry for each view.
    /// </summary>
    public class ViewInfo
    {
        /// <summary>
        /// BOM 데이터 표시 여부
        /// </summary>
        public bool                 ShowBom          { get; set; }
        /// <summary>
        /// Remark 표시 여부
        /// </summary>
        public bool                 ShowRemark       { get; set; }
        /// <summary>
        /// 중요보안 항목 표시여부
        /// </summary>
        public bool                 ShowMajorPoint   { get; set; }
        /// <summary>
        /// 작업지도서 이미지 리스트
        /// </summary>
        public List<Image>           ImageList        { get; set; }

        public ViewInfo()
        {

        }
    }
}
