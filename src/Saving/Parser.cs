/*
 * Reads a save file whose first line must be the NDOT SAVE FILE header, then a zone line and a
 * position line, and returns them as two ints.
 */
using System;
using System.IO;

namespace Saving
{
    public class Parser
    {
        
        public static (int,int) ParseFileToData(String path){
            try{
                using (StreamReader sr = new StreamReader(path))
                {
                    if (sr.ReadLine() != "NDOT SAVE FILE"){
                      throw new ArgumentException("Not a valid NDOT Save File");   
                    }
                    int zone = int.Parse(sr.ReadLine());
                    int pos = int.Parse(sr.ReadLine());
                    return new(zone,pos);
                }
            }catch{
               throw new FileLoadException();
            }
        }
    
    }
}
