/* Stand-in for Windows' mpr.dll (built into libmpr.so by stubs/setup.sh): WNetAddConnection2
   "connects" a share by checking that its remote name is a folder this machine can read. */
#include <dirent.h>

#define ERROR_BAD_NET_NAME 67

struct netresource
{
    int scope;
    int type;
    int display_type;
    int usage;
    const char *local_name;
    const char *remote_name;
    const char *comment;
    const char *provider;
};

int WNetAddConnection2(struct netresource *resource, const char *password, const char *user, int flags)
{
    DIR *dir = resource && resource->remote_name ? opendir(resource->remote_name) : 0;
    if (!dir) return ERROR_BAD_NET_NAME;
    closedir(dir);
    return 0;
}
