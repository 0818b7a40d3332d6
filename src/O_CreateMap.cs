/*
 * Generates six puzzle stage files in the editor. Start fills one StageInfo at a time with a grid
 * size and four grids of digit strings (blockType, aimType, roadType, quastion), serializes it
 * with JsonHelper.ToJson and writes it to Resources/EditStageStore as Stage1.json to Stage6.json.
 * A single one-element array is reused for every stage, and its only slot is replaced with a new
 * StageInfo before each stage is filled. In each grid, row count matches mapScaleHeight and string
 * length matches mapScaleWidth.
 */
using UnityEngine;
using System.IO;

public class O_CreateMap : MonoBehaviour
{
    /// <summary>
    /// Runs once when the component starts and rewrites all six files every time, replacing their
    /// contents; the stages are written in order 1 to 6.
    /// </summary>
    void Start()
    {

        // An array is needed because JsonHelper.ToJson is called with an array; it holds one stage
        // at a time, so each file contains a one-element array.
        StageInfo[] stageInfo = new StageInfo[1];

        // A new StageInfo for each stage means no grid or size from the previous stage can leak
        // into the next file.
        StageInfo newval = new StageInfo();
        stageInfo[0] = newval;//상태들 초기화
        // Width is the number of characters in each row string and height is the number of rows;
        // here both are 3, so every grid below has 3 strings of 3 digits.
        stageInfo[0].mapScaleWidth = 3;
        stageInfo[0].mapScaleHeight = 3;
        // Row 0 is the first string; each character is one cell, so blockType[1][2] is the third
        // cell of the second row.
        stageInfo[0].blockType = new string[3];
        stageInfo[0].blockType[0] = "000";
        stageInfo[0].blockType[1] = "111";
        stageInfo[0].blockType[2] = "011";
        // Each grid is written as its own new array; the code does not compare the sizes of the
        // four grids with each other or with mapScaleWidth and mapScaleHeight.
        stageInfo[0].aimType = new string[3];
        stageInfo[0].aimType[0] = "221";
        stageInfo[0].aimType[1] = "000";
        stageInfo[0].aimType[2] = "100";
        stageInfo[0].roadType = new string[3];
        stageInfo[0].roadType[0] = "000";
        stageInfo[0].roadType[1] = "451";
        stageInfo[0].roadType[2] = "025";
        stageInfo[0].quastion = new string[3];
        stageInfo[0].quastion[0] = "000";
        stageInfo[0].quastion[1] = "131";
        stageInfo[0].quastion[2] = "022";
        // The second argument is passed as true to ToJson; the same string variable is reused for
        // every stage.
        string stageInfoJson = JsonHelper.ToJson(stageInfo, true);//해당 json 으로 저장
        // WriteAllText replaces any existing file; if the EditStageStore folder is missing it
        // throws, and the stages after this one are not written.
        File.WriteAllText(Application.dataPath + "/Resources/EditStageStore/Stage1.json", stageInfoJson);

        // Stage 2 uses a 4 by 4 grid, so each of the four arrays gets 4 strings of 4 characters.
        newval = new StageInfo();
        stageInfo[0] = newval;//상태들 초기화
        stageInfo[0].mapScaleWidth = 4;
        stageInfo[0].mapScaleHeight = 4;
        stageInfo[0].blockType = new string[4];
        stageInfo[0].blockType[0] = "0110";
        stageInfo[0].blockType[1] = "0011";
        stageInfo[0].blockType[2] = "1110";
        stageInfo[0].blockType[3] = "1110";
        stageInfo[0].aimType = new string[4];
        stageInfo[0].aimType[0] = "2003";
        stageInfo[0].aimType[1] = "1200";
        stageInfo[0].aimType[2] = "0003";
        stageInfo[0].aimType[3] = "0001";
        stageInfo[0].roadType = new string[4];
        stageInfo[0].roadType[0] = "0260";
        stageInfo[0].roadType[1] = "0051";
        stageInfo[0].roadType[2] = "1360";
        stageInfo[0].roadType[3] = "4540";
        stageInfo[0].quastion = new string[4];
        stageInfo[0].quastion[0] = "0310";
        stageInfo[0].quastion[1] = "0032";
        stageInfo[0].quastion[2] = "1230";
        stageInfo[0].quastion[3] = "2130";
        stageInfoJson = JsonHelper.ToJson(stageInfo, true);//해당 json 으로 저장
        // The file number in the name is the only thing that separates one stage's output from
        // another's.
        File.WriteAllText(Application.dataPath + "/Resources/EditStageStore/Stage2.json", stageInfoJson);

        // Stage 3 is also 4 by 4 and follows the same fill, serialize and write order.
        newval = new StageInfo();
        stageInfo[0] = newval;//상태들 초기화
        stageInfo[0].mapScaleWidth = 4;
        stageInfo[0].mapScaleHeight = 4;
        stageInfo[0].blockType = new string[4];
        stageInfo[0].blockType[0] = "0111";
        stageInfo[0].blockType[1] = "1001";
        stageInfo[0].blockType[2] = "1010";
        stageInfo[0].blockType[3] = "1110";
        stageInfo[0].aimType = new string[4];
        stageInfo[0].aimType[0] = "2000";
        stageInfo[0].aimType[1] = "0310";
        stageInfo[0].aimType[2] = "0203";
        stageInfo[0].aimType[3] = "0001";
        stageInfo[0].roadType = new string[4];
        stageInfo[0].roadType[0] = "0326";
        stageInfo[0].roadType[1] = "1001";
        stageInfo[0].roadType[2] = "1010";
        stageInfo[0].roadType[3] = "4540";
        stageInfo[0].quastion = new string[4];
        stageInfo[0].quastion[0] = "0132";
        stageInfo[0].quastion[1] = "2001";
        stageInfo[0].quastion[2] = "2020";
        stageInfo[0].quastion[3] = "1230";
        stageInfoJson = JsonHelper.ToJson(stageInfo, true);//해당 json 으로 저장
        File.WriteAllText(Application.dataPath + "/Resources/EditStageStore/Stage3.json", stageInfoJson);


        // Stage 4 grows to 5 by 5: five rows of five characters in each grid.
        newval = new StageInfo();
        stageInfo[0] = newval;//상태들 초기화
        stageInfo[0].mapScaleWidth = 5;
        stageInfo[0].mapScaleHeight = 5;
        stageInfo[0].blockType = new string[5];
        stageInfo[0].blockType[0] = "00010";
        stageInfo[0].blockType[1] = "11110";
        stageInfo[0].blockType[2] = "10111";
        stageInfo[0].blockType[3] = "11111";
        stageInfo[0].blockType[4] = "11010";
        stageInfo[0].aimType = new string[5];
        stageInfo[0].aimType[0] = "32404";
        stageInfo[0].aimType[1] = "00002";
        stageInfo[0].aimType[2] = "01000";
        stageInfo[0].aimType[3] = "00000";
        stageInfo[0].aimType[4] = "00301";
        stageInfo[0].roadType = new string[5];
        stageInfo[0].roadType[0] = "00020";
        stageInfo[0].roadType[1] = "14220";
        stageInfo[0].roadType[2] = "10226";
        stageInfo[0].roadType[3] = "13635";
        stageInfo[0].roadType[4] = "45040";
        stageInfo[0].quastion = new string[5];
        stageInfo[0].quastion[0] = "00010";
        stageInfo[0].quastion[1] = "31120";
        stageInfo[0].quastion[2] = "20332";
        stageInfo[0].quastion[3] = "11321";
        stageInfo[0].quastion[4] = "12030";
        stageInfoJson = JsonHelper.ToJson(stageInfo, true);//해당 json 으로 저장
        File.WriteAllText(Application.dataPath + "/Resources/EditStageStore/Stage4.json", stageInfoJson);

        // Stage 5 is 6 by 6, the largest grid written here.
        newval = new StageInfo();
        stageInfo[0] = newval;//상태들 초기화
        stageInfo[0].mapScaleWidth = 6;
        stageInfo[0].mapScaleHeight = 6;
        stageInfo[0].blockType = new string[6];
        stageInfo[0].blockType[0] = "011011";
        stageInfo[0].blockType[1] = "110011";
        stageInfo[0].blockType[2] = "101110";
        stageInfo[0].blockType[3] = "111010";
        stageInfo[0].blockType[4] = "100111";
        stageInfo[0].blockType[5] = "111111";
        stageInfo[0].aimType = new string[6];
        stageInfo[0].aimType[0] = "500500";
        stageInfo[0].aimType[1] = "003400";
        stageInfo[0].aimType[2] = "010004";
        stageInfo[0].aimType[3] = "000302";
        stageInfo[0].aimType[4] = "021000";
        stageInfo[0].aimType[5] = "000000";
        stageInfo[0].roadType = new string[6];
        stageInfo[0].roadType[0] = "022036";
        stageInfo[0].roadType[1] = "320051";
        stageInfo[0].roadType[2] = "102260";
        stageInfo[0].roadType[3] = "422010";
        stageInfo[0].roadType[4] = "300251";
        stageInfo[0].roadType[5] = "422225";
        stageInfo[0].quastion = new string[6];
        stageInfo[0].quastion[0] = "032012";
        stageInfo[0].quastion[1] = "230022";
        stageInfo[0].quastion[2] = "301130";
        stageInfo[0].quastion[3] = "221010";
        stageInfo[0].quastion[4] = "100133";
        stageInfo[0].quastion[5] = "123321";
        stageInfoJson = JsonHelper.ToJson(stageInfo, true);//해당 json 으로 저장
        File.WriteAllText(Application.dataPath + "/Resources/EditStageStore/Stage5.json", stageInfoJson);

        // Stage 6 is not square: width 4 and height 5, so each grid has five strings of four
        // characters, row count following height and string length following width.
        newval = new StageInfo();
        stageInfo[0] = newval;//상태들 초기화
        stageInfo[0].mapScaleWidth = 4;
        stageInfo[0].mapScaleHeight = 5;
        stageInfo[0].blockType = new string[5];
        stageInfo[0].blockType[0] = "1111";
        stageInfo[0].blockType[1] = "1200";
        stageInfo[0].blockType[2] = "0210";
        stageInfo[0].blockType[3] = "1111";
        stageInfo[0].blockType[4] = "0011";
        stageInfo[0].aimType = new string[5];
        stageInfo[0].aimType[0] = "0000";
        stageInfo[0].aimType[1] = "0012";
        stageInfo[0].aimType[2] = "2003";
        stageInfo[0].aimType[3] = "0000";
        stageInfo[0].aimType[4] = "1300";
        stageInfo[0].roadType = new string[5];
        stageInfo[0].roadType[0] = "3226";
        stageInfo[0].roadType[1] = "1000";
        stageInfo[0].roadType[2] = "0010";
        stageInfo[0].roadType[3] = "3251";
        stageInfo[0].roadType[4] = "0025";
        stageInfo[0].quastion = new string[5];
        stageInfo[0].quastion[0] = "1212";
        stageInfo[0].quastion[1] = "3000";
        stageInfo[0].quastion[2] = "0020";
        stageInfo[0].quastion[3] = "3123";
        stageInfo[0].quastion[4] = "0012";
        stageInfoJson = JsonHelper.ToJson(stageInfo, true);//해당 json 으로 저장
        // The last write; after it returns, the file set on disk holds Stage1.json to Stage6.json
        // from this run.
        File.WriteAllText(Application.dataPath + "/Resources/EditStageStore/Stage6.json", stageInfoJson);
    }
}
