/*
 * Loads the QR-code image once at construction, skipping the designer and an empty
 * global.G_QrCodeUrl.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Common;

namespace UCData
{
    /// <summary>
    /// 二维码：显示登录时取得的 global.G_QrCodeUrl
    /// </summary>
    public partial class UCErWeiMa : UserControl
    {
        public UCErWeiMa()
        {
            InitializeComponent();
            if (!DesignerProperties.GetIsInDesignMode(this) && !string.IsNullOrEmpty(@global.G_QrCodeUrl))
                img_erweima.Source = PubMethod.getImageSourceByPath(@global.G_QrCodeUrl);
        }
    }
}
