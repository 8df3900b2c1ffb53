/*
 * Stand-in for the firmware helper AsSysHelper.dll, which reads and sets firmware (ACPI) items
 * such as the turbo level. It keeps each item's value in memory for the process, so a level that
 * is set is the level that is read back; nothing reaches any firmware.
 */
#include <stdint.h>

#define MAX_ITEMS 64

static int32_t item_ids[MAX_ITEMS];
static int32_t item_values[MAX_ITEMS];
static int item_count;

int32_t ACPI_InitAndCheckSupport(void)
{
    return 1;
}

int32_t ACPI_UnInitACPI(void)
{
    return 1;
}

/* An item never set reads as 0. */
int32_t ACPI_GetItemValue(int32_t id, int32_t *value)
{
    *value = 0;
    for (int i = 0; i < item_count; i++) {
        if (item_ids[i] == id) *value = item_values[i];
    }
    return 1;
}

int32_t ACPI_SetItemValue(int32_t id, int32_t value)
{
    for (int i = 0; i < item_count; i++) {
        if (item_ids[i] == id) { item_values[i] = value; return 1; }
    }
    if (item_count == MAX_ITEMS) return 0;
    item_ids[item_count] = id;
    item_values[item_count++] = value;
    return 1;
}
