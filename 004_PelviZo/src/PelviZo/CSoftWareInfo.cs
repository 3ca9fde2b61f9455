/*
 * Holds per-product licensing details chosen from a numeric software ID: a public key string, a
 * display name, version text and a trial length in days. Init must be called before the public
 * fields are read.
 */
using System;

namespace PelviZo
{
    public class CSoftWareInfo
    {
        /// <summary>
        /// Branches are tested in order and the first match wins: 620–699 and 2100–2275; 1200–1299;
        /// 1300–1498; 20–99; 1900–1999 (15-day trial); and the exact IDs 91410 and 999910. Example:
        /// 1450 lands in the 1300 branch, while 1499 misses it because the upper bound is exclusive
        /// and falls to the catch-all. Any other positive ID gets the same values as the 1200
        /// range; zero or negative IDs leave every field unchanged.
        /// </summary>
        public void Init(int nSoftWareId)
        {
            // The last two ranges meet at 2200, so together they cover 2100 through 2275.
            if(((nSoftWareId >= 620) && (nSoftWareId < 700))
             || ((nSoftWareId >= 2100) && (nSoftWareId < 2200))
             || ((nSoftWareId >= 2200) && (nSoftWareId < 2276))
               )
            {
                PUB_KEY = "3057301006072A8648CE3D020106052B8104000A03420004BFBE756E8C0E08D9830FCA6BDE125678F96075611B986F77B6DD1CBAE592E2D8CAFDFBCF097EDF65A6FDC5A4D3FA203BFED8BE02BF51981BC240C9F25CE2963";
                SOFTWARENAME = "大数据+智能教育装备系统V1.0";
                SoftwareVersion = "v1.0.0.10";
                TrialDayLength = 30;
            }
            else if((nSoftWareId >= 1200) && (nSoftWareId < 1300))
            {
                PUB_KEY = "3057301006072A8648CE3D020106052B8104000A03420004BB560EF28055E2CB7BC94F23BCCEF911B824F7B853B56D17A3C2DD00DF403587D547F551A49A21B39A287A1CA21B41AD92EBD2A21E31478153doneaES";
                SOFTWARENAME = "智能教育装备系统V1.0";
                SoftwareVersion = "v1.0.0.10";
                TrialDayLength = 30;
            }
            else if((nSoftWareId >= 1300) && (nSoftWareId < 1400) || ((nSoftWareId >= 1400) && (nSoftWareId < 1499)))
            {
                PUB_KEY = "3057301006072A8648CE3D020106052B8104000A03420004B6D1EA9D6DA84882833F4D1AAB4EB01B23A415357A1CA7EDF6ABBBC8F4370AC3D58410B9C01A49E19DFEF4F6CA325D027011C9B4621C16CAADD51D02F328BA0";
                SOFTWARENAME = "节能管理软件V1.0";
                SoftwareVersion = "v1.0.0.10";
                TrialDayLength = 30;
            }
            else if((nSoftWareId >= 20) && (nSoftWareId < 100))
            {
                PUB_KEY = "3057301006072A8648CE3D020106052B8104000A0342000494E4E081096110977A9DDDBFBC882F6E6D39EC6331E4BA51DC03A1F5B09A9CA23883F3C83BBB120104E9C6A6547DA5567A349E6F0E04145CFC050533EE746";
                SOFTWARENAME = "诊断工具";
                SoftwareVersion = "v1.5.2.0";
                TrialDayLength = 30;
            }
            else if((nSoftWareId >= 1900) && (nSoftWareId < 2000))
            {
                PUB_KEY = "3056301006072A8648CE3D020106052B8104000A03420004839473DAB4FCF2F40D051ADCD0692636B521C49F25C435C0B457105D48FBFD3737E25984C06E04C443A37C618E89B3377B7D50ADCE493E46";
                SOFTWARENAME = "远程教学诊断工具";
                SoftwareVersion = "v1.0.1.0";
                TrialDayLength = 15;
            }
            else if(nSoftWareId == 91410)
            {
                PUB_KEY = "3056301006072A8648CE3D020106052B8104000A03420004839473DAB4FCF2F40D051ADCD0692636B521C49F25C435C0B457105D48FBFD3737E25984C06E04C443A37C618E89B3377B7D50ADCE493E46";
                SOFTWARENAME = "主控中心";
                SoftwareVersion = "1.0.14.0";
                // Both exact-ID branches set the trial length to 0 and reuse the key string from
                // the 1900 range.
                TrialDayLength = 0;
            }
            else if(nSoftWareId == 999910)
            {
                PUB_KEY = "3056301006072A8648CE3D020106052B8104000A03420004839473DAB4FCF2F40D051ADCD0692636B521C49F25C435C0B457105D48FBFD3737E25984C06E04C443A37C618E89B3377B7D50ADCE493E46";
                SOFTWARENAME = "智学之眼-开发者版";
                SoftwareVersion = "1.0.14.0";
                TrialDayLength = 0;
            }
            else if (nSoftWareId > 0)
            {
                PUB_KEY = "3057301006072A8648CE3D020106052B8104000A03420004BB560EF28055E2CB7BC94F23BCCEF911B824F7B853B56D17A3C2DD00DF403587D547F551A49A21B39A287A1CA21B41AD92EBD2A21E31478153doneaES";
                SOFTWARENAME = "智能教育装备系统V1.0";
                SoftwareVersion = "v1.0.0.10";
                TrialDayLength = 30;
            }
        }
        /// <summary>
        /// These are set only by Init. Before Init, or after Init with an ID that is not positive,
        /// the strings are null and the trial length is 0.
        /// </summary>
        public String PUB_KEY;
        public String SOFTWARENAME;
        public String SoftwareVersion;
        public int TrialDayLength;
    }
}
