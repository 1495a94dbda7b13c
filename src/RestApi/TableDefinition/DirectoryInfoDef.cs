/*
 * Holds a directory listing as a list of strings serialized under directoryContent, with one
 * subclass for each listed location. Each subclass constructor starts the list empty, while a
 * plain DirectoryInfoDef leaves it null. None of these types marks a primary property, so the
 * ClassDef key methods throw on them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RestApi.TableDefinition
{
    class DirectoryInfoDef : ClassDef
    {
        [JsonProperty("directoryContent")]
        public List<string> directoryContent;

    }
    class ErrorReportDirectoryInfoDef : DirectoryInfoDef
    {
        public ErrorReportDirectoryInfoDef()
        {
            directoryContent = new List<string>();
        }
    }
    class FileEnableToolReleases : DirectoryInfoDef
    {
        public FileEnableToolReleases()
        {
            directoryContent = new List<string>();
        }
    }
    class FileSdkBuildFolder : DirectoryInfoDef
    {
        public FileSdkBuildFolder()
        {
            directoryContent = new List<string>();
        }
    }
    class FileSdkReleases : DirectoryInfoDef
    {
        public FileSdkReleases()
        {
            directoryContent = new List<string>();
        }
    }
    class FileEnableToolErrorReportLogs : ErrorReportDirectoryInfoDef
    {
        public FileEnableToolErrorReportLogs()
        {
            directoryContent = new List<string>();
        }
    }
    class FileSdkErrorReportLogs : ErrorReportDirectoryInfoDef
    {
        public FileSdkErrorReportLogs()
        {
            directoryContent = new List<string>();
        }
    }
    class FileSoftwareReleases : DirectoryInfoDef
    {
        public FileSoftwareReleases()
        {
            directoryContent = new List<string>();
        }
    }
    class FileUploads : DirectoryInfoDef
    {
        public FileUploads()
        {
            directoryContent = new List<string>();
        }
    }
}
