/*
 * Stand-in for the camera's native UVC driver UVCDeviceControl.dll, which is a Windows driver
 * library for a real device and can't be had here. It serves the six functions that
 * CUVCDeviceControl imports from one simulated camera: the folder named by UVC_DEVICE_DIR,
 * whose `name` file holds the display name and whose `unit_<ID>` files hold each extension
 * unit's bytes as hex separated by spaces. Built with gcc into libUVCDeviceControl.so.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_UNIT_BYTES 1024

static int camera_path(char *path, size_t size, const char *file)
{
	const char *dir = getenv("UVC_DEVICE_DIR");
	if (dir == NULL || *dir == '\0')
		return 0;
	snprintf(path, size, "%s/%s", dir, file);
	return 1;
}

static int unit_path(char *path, size_t size, int id)
{
	char file[16];
	snprintf(file, sizeof file, "unit_%02X", id & 0xFF);
	return camera_path(path, size, file);
}

static int read_unit(int id, unsigned char *bytes, int *count)
{
	char path[4096];
	unsigned int value;
	FILE *unit;
	if (!unit_path(path, sizeof path, id) || (unit = fopen(path, "r")) == NULL)
		return 0;
	*count = 0;
	while (*count < MAX_UNIT_BYTES && fscanf(unit, "%x", &value) == 1)
		bytes[(*count)++] = (unsigned char)value;
	fclose(unit);
	return 1;
}

static int read_name(char *name, size_t size)
{
	char path[4096];
	FILE *file;
	if (!camera_path(path, sizeof path, "name") || (file = fopen(path, "r")) == NULL)
		return 0;
	if (fgets(name, (int)size, file) == NULL)
		name[0] = '\0';
	fclose(file);
	name[strcspn(name, "\r\n")] = '\0';
	return 1;
}

void *CreateInstance(void)
{
	return calloc(1, 1);
}

void DisposeInstance(void *instance)
{
	free(instance);
}

int GetDeviceCount(void *instance, int *count)
{
	char name[1024];
	*count = read_name(name, sizeof name) ? 1 : 0;
	return 1;
}

int GetDeviceDisplayName(void *instance, int index, char *display_name)
{
	char name[1024];
	if (index != 0 || !read_name(name, sizeof name))
		return 0;
	strcpy(display_name, name);
	return 1;
}

int GetExtensionUnit(void *instance, char *display_name, int id, unsigned char *content, int *size)
{
	if (!read_unit(id, content, size)) {
		*size = 0;
		return 0;
	}
	return 1;
}

/* A unit's length is fixed, as a UVC extension unit control's is: a write of another size fails. */
int SetExtensionUnit(void *instance, char *display_name, int id, unsigned char *content, int size)
{
	unsigned char bytes[MAX_UNIT_BYTES];
	char path[4096];
	int count, i;
	FILE *unit;
	if (!read_unit(id, bytes, &count) || size != count || !unit_path(path, sizeof path, id)
	    || (unit = fopen(path, "w")) == NULL)
		return 0;
	for (i = 0; i < count; i++)
		fprintf(unit, i == 0 ? "%02X" : " %02X", content[i]);
	fputc('\n', unit);
	fclose(unit);
	return 1;
}
