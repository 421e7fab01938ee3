/*
 * Holds the notice panel's design-space measurements and the arithmetic that turns a measured body
 * height into a button position and panel height, plus the scale that fits the panel on screen.
 */
using System;

namespace FehuServerNotice
{
    public static class NoticeLayout
    {
        public const float DesignWidth=940, DesignHeight=620, PreviousTopInset=92f, UpwardOffset=18f;
        public const float TopInset = 74f,BottomEdgeInset=20f,BodyTop=86f,ButtonGap=16f,ButtonHeight=52f,ButtonWidth=230f,BottomPadding=18f;
        /// <summary>
        /// A negative body height counts as zero; for a body height of 400 the button top is 86 +
        /// 400 + 16 = 502.
        /// </summary>
        public static float ButtonTopForBody(float bodyHeight){return BodyTop+Math.Max(0f,bodyHeight)+ButtonGap;}
        /// <summary>
        /// Continuing that example, 502 + 52 + 18 = 572.
        /// </summary>
        public static float HeightForBody(float bodyHeight){return ButtonTopForBody(bodyHeight)+ButtonHeight+BottomPadding;}
        /// <summary>
        /// Takes the smallest of the user scale, the width fit with a 40-unit margin (1920 gives
        /// 1880/940 = 2) and the height fit between the top inset and the bottom edge, floored at
        /// 0.01.
        /// </summary>
        public static float FitScale(float availableWidth,float availableHeight,float userScale,float panelHeight=DesignHeight)
        {return Math.Max(0.01f,Math.Min(userScale,Math.Min(Math.Max(1f,availableWidth-40f)/DesignWidth,Math.Max(1f,availableHeight-PreviousTopInset-BottomEdgeInset)/Math.Max(1f,panelHeight))));}

        public static float SpaceAfterParagraph(int index)
        {
            // Gap below each paragraph by position; any index other than 0 to 9 gets no gap.
            switch(index){case 0:return 14f;case 1:return ButtonGap;case 2:return 10f;case 3:return 10f;case 4:return 12f;case 5:return 14f;case 6:return 9f;case 7:return ButtonGap;case 8:return ButtonGap;case 9:return ButtonGap;default:return 0f;}
        }
    }
}
